/*
 * Represents one map region: a solid region mesh whose colour reflects its display mode, plus
 * sector child objects revealed by deactivating that mesh. Positive sort values are iteration
 * regions, whose sectors take their colours from Models.map.sectors by list position. Negative
 * sort marks a clan region, and regions without a positive sort get no sectors. Every
 * SetDisplayMode call rewrites the current-iteration flag.
 */
using System.Linq;
using mercApp.core;
using mercApp.models;
using UnityEngine;

namespace mercApp.map
{
    public class RegionController : MonoBehaviour
    {
        public GameObject sectorContainer;

        public GameObject region;

        public int sort;

        private System.Collections.Generic.List<GameObject> _sectors;

        private bool _isCurrentIteration;

        private readonly Color32 _colorDefault = new Color32(94, 94, 94, 1);
        private readonly Color32 _colorConquered = new Color32(52, 229, 126, 1);
        private readonly Color32 _colorCurrent = new Color32(36, 145, 210, 1);
        private readonly Color32 _colorActiveBattle = new Color32(195, 95, 95, 1);
        private readonly Color32 _colorGroup = new Color32(222, 136, 0, 1);

        public bool isCurrentIteration
        {
            get { return _isCurrentIteration; }
        }

        public bool isClan
        {
            get { return sort < 0; }
        }

        public enum DisplayMode : byte
        {
            DEFAULT = 0x00,
            CONQUERED = 0x01,
            CURRENT = 0x02,
            GROUP = 0x03
        }

        void Awake()
        {
            // Only positive-sort regions gather their sectors. Others get an empty list, so
            // GetSectorIndex returns -1 for them.
            if (sort > 0)
            {
                _sectors = sectorContainer.Children().ToList();
            }
            else
            {
                _sectors = new System.Collections.Generic.List<GameObject>();
            }
        }

        /// <summary>
        /// Calling without an argument resets the region to DEFAULT.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode = default(DisplayMode))
        {
            switch (mode)
            {
                case DisplayMode.CONQUERED:
                    // A conquered region also reactivates its solid mesh, covering any sectors
                    // that were revealed.
                    HideSectors();
                    region.GetComponent<Renderer>().material.color = _colorConquered;
                    break;
                case DisplayMode.CURRENT:
                    region.GetComponent<Renderer>().material.color = _colorCurrent;
                    break;
                case DisplayMode.GROUP:
                    region.GetComponent<Renderer>().material.color = _colorGroup;
                    break;
                default:
                    region.GetComponent<Renderer>().material.color = _colorDefault;
                    break;
            }

            // Only CURRENT sets the flag, and any other mode clears it, which MapController uses
            // to spot the previously current region.
            _isCurrentIteration = mode == DisplayMode.CURRENT;
        }

        public void ShowSectors()
        {
            // Colours are refreshed before the mesh is hidden, so revealed sectors show current
            // data.
            UpdateSectors();

            region.SetActive(false);
        }

        public void UpdateSectors()
        {
            if (_sectors == null)
            {
                return;
            }

            if (sort > 0)
            {
                // Child order must match Models.map.sectors: the n-th child takes the n-th entry.
                int sectorIndex = 0;
                foreach (GameObject sector in _sectors)
                {
                    Map.Sector sectorData = Models.map.sectors[sectorIndex];
                    //dirty as hell :( hittest issue, this time :)
                    Material sectorMaterial = sector.GetComponent<Renderer>().materials[1];
                    if (sectorMaterial != null)
                    {
                        // A running battle, with an end time not yet passed, takes priority over
                        // liberation, so even a liberated sector shows the battle colour until
                        // then.
                        if (sectorData.dtBattleEnd != null && sectorData.dtBattleEnd >= App.ServerNow)
                        {
                            sectorMaterial.color = _colorActiveBattle;
                        }
                        else if (sectorData.dtLiberation != null)
                        {
                            sectorMaterial.color = _colorConquered;
                        }
                        else
                        {
                            sectorMaterial.color = _colorCurrent;
                        }
                    }
                    sectorIndex++;
                }
            }
        }

        public int GetSectorIndex(GameObject sector)
        {
            return _sectors.IndexOf(sector);
        }

        public void HideSectors()
        {
            // Sectors are hidden only by reactivating the region mesh; the sector objects
            // themselves are left untouched.
            region.SetActive(true);
        }
    }
}
