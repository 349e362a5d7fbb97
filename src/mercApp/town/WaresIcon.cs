/*
 * Floating wares icon over a building. It spins while the building's wares are below their
 * maximum, and it shows the red mesh when the town stock of its resource is at or above its
 * maximum, the green mesh otherwise. While enabled it follows Wares and Town changes itself, and
 * TownController also adjusts it. A tap shows a storage-full dialog, or it hides the icon and runs
 * a TransferWares action.
 */
using UnityEngine;

using mercApp.core;
using mercApp.models.types;
using mercApp.models;

namespace mercApp.town
{
    public class WaresIcon : MonoBehaviour
    {
        public string buildingType;


        public Mesh greenMesh;
        public Mesh redMesh;

        /// <summary>
        /// Cleared once wares reach their maximum. Update rotates only while this is true.
        /// </summary>
        private bool _isRotating = true;

        private void OnEnable()
        {
            ChangeEventSource<Wares>.Changed += OnWaresChanged;            
            ChangeEventSource<Town>.Changed += OnTownChanged;            
        }

        private void OnDisable()
        {
            ChangeEventSource<Wares>.Changed -= OnWaresChanged;
            ChangeEventSource<Town>.Changed -= OnTownChanged;
        }

        /// <summary>
        /// Rest orientation the icon snaps to when it stops spinning or starts again.
        /// </summary>
        private static Quaternion _startRotation = new Quaternion(0.7f, 0, 0, -0.7f);

        private void Update()
        {
            if (!_isRotating)
            {                
                return;
            }

            transform.Rotate(0, 0, Time.deltaTime * 81);
        }


        public void AdjustColor(int resourceAmount, int resourceMax)
        {            
            if (resourceAmount >= resourceMax)
            {
                GetComponent<MeshFilter>().mesh = redMesh;
            } else
            {                
                GetComponent<MeshFilter>().mesh = greenMesh;
            }
        }

        public void AdjustRotation(Wares.BuildingWares wares)
        {

            if (wares.wares >= wares.maxWares)
            {                
                _isRotating = false;
                transform.rotation = _startRotation;
            }
            else 
            {
                // Resuming from a stop snaps back to the rest orientation, so spinning restarts
                // from the same pose.
                if (!_isRotating)
                {
                    transform.rotation = _startRotation;
                }
                _isRotating = true;                
            }
        }

        public void OnClick(Vector2 pos)
        {            
            string resource = Models.con.buildings[buildingType].resource;
            if (Models.town.IsStorageFull(resource))
            {
                Dialog.Show(Models.i18n.Get("town.storage.full.title"), Models.i18n.Get("town.storage.full.text", "resourcename", Models.i18n.Get(resource)));
                return;
            }

            // The icon is hidden before the transfer. AdjustBuildingIcon shows it again once the
            // building's wares are positive.
            gameObject.SetActive(false);

            new core.actions.TransferWares(buildingType, pos).Run(null);
        }
        
        public void OnWaresChanged(object sender, ChangedArgs<Wares> args)
        {
            if (!args.Now.buildings.ContainsKey(buildingType))
            {
                return;
            }
            AdjustRotation(args.Now.buildings[buildingType]);
        }

        public void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            // Ignores town data without this building type, so the config and stock lookups below
            // run only for known buildings.
            if (!args.Now.buildings.ContainsKey(buildingType))
            {
                return;
            }
            string key = Models.con.buildings[buildingType].resource;
            AdjustColor(args.Now.wares[key], args.Now.maxWares[key]);
        }
    }
}
