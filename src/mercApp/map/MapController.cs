/*
 * Drives the map screen. It finds the region components under regionContainer and colours them
 * from the user's iteration whenever Map data changes. It also turns taps on regions and sectors
 * into camera moves, detail panels or windows. Most handlers rely on _iterationRegion, the region
 * matching the current iteration, which only UpdateIterationCount sets, so it stays null until the
 * first Map change. Because Map is a ChangeEventSource, subscribing to Map.Changed calls the
 * handler at once if map data already exists.
 */
using System;
using mercApp.tutorial;
using UnityEngine;
using System.Linq;
using mercApp.core;
using mercApp.models;
using prefabs;
using scene.ui;

namespace mercApp.map
{
    public class MapController : MonoBehaviour
    {
        public GameObject regionContainer;
        public CameraController camera;
        public RegionDetails regionMarker;
        public SectorDetails sectorDetails;

        public FeedbackController feedback;

        private System.Collections.Generic.List<RegionController> _regions;

        private RegionController _iterationRegion;

        private void Awake()
        {
            // Regions are collected once here, so only children present at Awake take part in
            // colouring and lookup.
            _regions = regionContainer.Children()
                .Select(x => x.GetComponent<RegionController>())
                .ToList();
        }

        void OnEnable()
        {
            // Once the UI is initialized, this shows the main and map HUD views, lifts the camera
            // to its start height and sets it to ease toward a fixed point in this object's space.
            UiController.InitializedEvent += () =>
            {
                //show common UI components
                UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN | HeadUpDisplayController.View.MAP);

                ResetViewport();
                camera.FocusPoint(transform.TransformPoint(new Vector3(0.17f, 55.0f, 0.0f)));
            };

            Map.Changed += OnMapChanged;
        }

        void OnDisable()
        {
            Map.Changed -= OnMapChanged;
        }

        void Update()
        {
            // Taps count only while the camera has not moved during the gesture, so finishing a
            // drag does not select a region.
            if (!camera.moved && Utilities.IsNonUIClick())
            {
                ProcessTouch(Input.GetTouch(0).position);
            }
            // Follows _iterationRegion, which only UpdateIterationCount assigns.
            if (_iterationRegion != null)
            {
                regionMarker.transform.position = Camera.main.WorldToScreenPoint(_iterationRegion.transform.position);
            }
        }

        //event triggered after Map sync update
        public void OnMapChanged(object sender, ChangedArgs<Map> args)
        {
            // This order matters because UpdateIterationCount assigns the _iterationRegion used on
            // the next line.
            UpdateIterationCount();
            _iterationRegion.UpdateSectors();
        }

        private void UpdateIterationCount()
        {
            // Iterations wrap every 25 onto sorts 1 to 25. For example, iteration 25 gives 25 and
            // iteration 27 gives 2, so sort 1 is conquered and sort 2 is current.
            int iterations = (Models.user.iteration - 1) % 25 + 1;
            foreach (RegionController region in _regions)
            {
                // Regions after the current one, and clan regions while there is no group, keep
                // whatever mode they already had, except that the region current before a wrap
                // goes back to the default.
                if (region.sort > 0 && region.sort < iterations)
                {
                    region.SetDisplayMode(RegionController.DisplayMode.CONQUERED);
                }
                else if (region.sort == iterations)
                {
                    region.SetDisplayMode(RegionController.DisplayMode.CURRENT);
                    regionMarker.SetRegion(Models.map.GetRegionName(region.sort));
                    _iterationRegion = region; 
                }
                else if(region.isClan && Models.group != null)
                {
                    region.SetDisplayMode(RegionController.DisplayMode.GROUP);
                }
                else if (region.isCurrentIteration)
                {
                    region.SetDisplayMode();
                }
            }
        }

        private void ProcessTouch(Vector2 pos)
        {
            var ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;

            // Only colliders within 500 units of the camera along the tap ray are considered.
            var rayDistance = 500.0f;
            if (Physics.Raycast(ray, out hit, rayDistance))
            {
                if (hit.transform.tag == "region")
                {
                    // Region hits land on a tagged child, and the RegionController sits on its
                    // parent.
                    var region = hit.transform.parent.GetComponent<RegionController>();
                    var regionRenderer = hit.transform.GetComponent<Renderer>();

                    // Focusing on the region's bounds centre at height 2 brings the camera down
                    // close to it, inside the 0.5 to 181.16 height clamp.
                    camera.FocusPoint(new Vector3(regionRenderer.bounds.center.x, 2.0f, regionRenderer.bounds.center.z));
                    regionMarker.Hide();
                    // A clan region queues two tutorial steps. It opens the group sector details
                    // only when a group exists, using Group.SECTOR_ID in place of a sector index.
                    if (region.isClan)
                    {
                        feedback.AddTutorialStep(Tutorial.ClanSectorSoloStep());
                        feedback.AddTutorialStep(Tutorial.ClanSectorGroupedStep()).Show();
                        if (Models.group != null)
                        {
                            ShowSectorDetails(Group.SECTOR_ID);
                            HideRegionDetails();
                        }
                    }
                    else if (region.isCurrentIteration)
                    {
                        // For the current region, any open window is closed, then its sectors,
                        // name and countdown are shown.
                        Window.Hide(true);
                        ShowRegionDetails(region);
                    }
                    else if (_iterationRegion != null)
                    {
                        // Tapping any other region collapses the current region back to its solid
                        // mesh.
                        HideRegionDetails();
                        Window.Hide(true);
                    }
                }
                else if (hit.transform.tag == "sector")
                {
                    // Sectors are looked up only in the current region's list. A hit outside it
                    // gives -1 and is ignored, and sectors with a liberation time open nothing.
                    var sectorIndex = _iterationRegion.GetSectorIndex(hit.transform.gameObject);
                    if (sectorIndex != -1)
                    { 
                        DateTime? dtLiberation = Models.map.sectors[sectorIndex].dtLiberation;
                        if (dtLiberation == null)
                        {
                            ShowSectorDetails(sectorIndex);
                        }
                    }
                }
            }
        }

        private void ShowSectorDetails(int sectorID)
        {
            // Group.SECTOR_ID selects the group map's sector instead of indexing
            // Models.map.sectors.
            var sector = sectorID == Group.SECTOR_ID ? 
                Models.group.groupMap.ToSector() : 
                Models.map.sectors[sectorID];

            // The page opens when there is no battle or the battle ended before server time. A
            // battle ending in the future shows an error dialog instead.
            if (sector.dtBattleEnd == null || sector.dtBattleEnd < App.ServerNow)
            {
                Window.Show<SectorDetailsPage>("sectorDetails", (sdp) => {
                    sdp.SetData(sectorID);
                });
            }
            else
            {
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("map.battleInProgress"));
            }
        }

        private void HideRegionDetails()
        {
            // Reactivating the region mesh covers the sectors again, and the label marker returns
            // in place of the sector panel.
            _iterationRegion.HideSectors();
            regionMarker.Show();
            sectorDetails.gameObject.SetActive(false);
        }

        private void ShowRegionDetails(RegionController region)
        {
            region.ShowSectors();
            sectorDetails.gameObject.SetActive(true); 
            sectorDetails.SetRegion(Models.map.GetRegionName(region.sort));
            // The countdown uses the map's next liberation time, and a null time hides it.
            sectorDetails.ShowCountdown(Models.map.GetNextDtLiberation());
        }
    
        private void ResetViewport()
        {
            // Places the camera at the top of its height range, the same 181.16 maximum as the
            // clamp in CameraController.
            camera.transform.position = transform.TransformPoint(new Vector3(0.17f, 181.16f, 0.85f));
            if (_iterationRegion != null)
            {
                _iterationRegion.HideSectors();
            }
        }
    }
}
