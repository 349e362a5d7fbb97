/*
 * Maps each BuildingController to its tag and keeps the town view in step with model change
 * events. A Town change refreshes every building and its wares icon, and a Wares change refreshes
 * only the icons whose wares count moved. Update turns a short tap, released within 100 pixels of
 * where it began, into a physics raycast. The hit decides between the rewarded-ads window, a wares
 * icon, the video ad icon, or selecting a building and opening its menu. A miss closes the menu
 * and the window and clears the selection. Buildings stay hidden from Awake until town data
 * arrives.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using mercApp.core;
using mercApp.models;
using mercApp.models.types;
using mercApp.tutorial;
using scene.ui;
using prefabs;

namespace mercApp.town 
{
    public class TownController : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector. Each entry's tag is its building type and its key into the model
        /// dictionaries.
        /// </summary>
        public BuildingController[] _buildingList;
        private IDictionary<string, BuildingController> _buildings;       
        
        private Vector2 _touchStartPos;
        private void Awake()
        {
            _buildings = new Dictionary<string, BuildingController>();
            foreach (BuildingController b in _buildingList)
            {
                b.Hide();
                // Dictionary.Add throws on a duplicate key, so two buildings with the same tag
                // stop Awake.
                _buildings.Add(b.tag, b);
            }
        }

        private void Update()
        {            
            // The first touch's position is stored on its Began frame. On later frames, a non-UI
            // click is measured against it.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                _touchStartPos = Input.GetTouch(0).position;
            } else
            if (Utilities.IsNonUIClick())
            {
                // A move of 100 pixels or more counts as a drag and is ignored. Example: a start
                // at (200,300) and an end at (260,340) are about 72 pixels apart, so this is a
                // tap.
                if(Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100)
                {
                    ProcessTouch(Input.GetTouch(0).position);
                }                
            }
        }

        private void OnEnable()
        {            
            // Runs at once if the UI is already initialized, otherwise once when UiController
            // finishes initializing.
            UiController.InitializedEvent += () =>
            {
                UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN);
            };

            ChangeEventSource<Town>.Changed += OnTownChanged;
            
            ChangeEventSource<Wares>.Changed += OnWaresChanged;            
        }
        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
            
            ChangeEventSource<Wares>.Changed -= OnWaresChanged;
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            RefreshDisplay(args.Now.buildings);
        }

        public void OnWaresChanged(object sender, ChangedArgs<Wares> args)
        {
            var buildings = args.Now.buildings;

            foreach (var item in buildings)
            {
                string type = item.Key;
                int wares = item.Value.wares;

                //no changes
                if((args.Old != null) && args.Old.buildings.ContainsKey(type) && wares == args.Old.buildings[type].wares)
                {
                    continue;
                }

                AdjustBuildingIcon(type);
            }
        }

        private void AdjustBuildingIcon(string buildingType)
        {
            // The indexer throws if no building carries this tag. A missing icon child or unloaded
            // models end the method quietly.
            Transform icon = _buildings[buildingType].transform.Find("icon");
            if (icon == null || Models.wares == null || Models.town == null)
            {
                return;
            }

            WaresIcon wIcon = icon.GetComponent<WaresIcon>();
                        
            // building not build up
            if (Models.town.buildings[buildingType].level == 0)
            {
                wIcon.gameObject.SetActive(false);
                return;
            }

            Wares.BuildingWares wares = Models.wares.buildings[buildingType];

            // The icon shows only while wares are positive. Its rotation is updated either way.
            if(wares.wares > 0)
            {
                wIcon.gameObject.SetActive(true);
            } else
            {
                wIcon.gameObject.SetActive(false);
            }
            wIcon.AdjustRotation(wares);

            if(Models.con == null || Models.town == null)
            {
                return;
            }
            // The config maps the building type to the resource it produces. The icon turns red or
            // green by the town's stock of that resource against its maximum.
            string key = Models.con.buildings[wIcon.buildingType].resource;
            wIcon.AdjustColor(Models.town.wares[key], Models.town.maxWares[key]);
        }


        private void RefreshDisplay(IDictionary<string, Town.Building> buildings)
        {
            foreach(BuildingController b in _buildingList) 
            {
                // Buildings missing from the town data get SetData(0): no upgrade, an empty label
                // and unchanged models.
                if (buildings.ContainsKey(b.tag))
                {
                    b.SetData(buildings[b.tag]);
                    AdjustBuildingIcon(b.tag);
                }
                else
                {
                    b.SetData(0);
                }
            }
        }

        private void ProcessTouch(Vector2 pos)
        {
            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;

            // The ray reaches at most 100 world units. Tests run in order: the rewardedAds tag,
            // then the object names "icon" and "videoAdIcon", and anything else counts as a
            // building.
            if (Physics.Raycast(ray, out hit, 100))
            {                
                if (hit.transform.tag == "rewardedAds")
                {                    
                    UiController.content.ShowWindow("rewardedAds");
                }
                else if (hit.transform.name == "icon")
                {
                    hit.transform.GetComponent<WaresIcon>().OnClick(pos);
                }
                else if (hit.transform.name == "videoAdIcon")
                {
                    hit.transform.GetComponent<VideoAdIcon>().OnClick();
                }
                else
                {
                    // The hit object's tag serves as the building type for both the selection and
                    // the menu.
                    SelectBuilding(hit.transform.tag);
                    UiController.headUpDisplay.ShowBuildingMenu(hit.transform.tag);
                }                
            }
            else
            {                
                // A tap on empty space hides the building menu and the visible window and
                // unselects every building.
                UiController.headUpDisplay.HideBuildingMenu();
                Window.Hide(Window.IsVisible());                
                UnselectAllBuildings();
            }                           
        } 
        
        /// <summary>
        /// Selects the matching building and unselects every other one, so at most one stays
        /// tinted.
        /// </summary>
        private void SelectBuilding(string type)
        {
            foreach(var item in _buildings)
            {                
                if (item.Key == type)
                {
                    item.Value.Select();
                }
                else
                {
                    item.Value.Unselect();
                }
            }
        }

        private void UnselectAllBuildings()
        {
            _buildings.Values.ToList().ForEach(b => { b.Unselect(); });
        }
    }
}
