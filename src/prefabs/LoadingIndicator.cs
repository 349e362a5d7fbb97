/*
 * Keeps this object visible while any App request is open, counting request starts and ends from
 * App's static events.
 */
using UnityEngine;
using mercApp;

namespace prefabs
{
    public class LoadingIndicator : MonoBehaviour
    {
        private int _views;
        
        private void Awake()
        {
            App.OnStartRequest += Show;
            App.OnEndRequest += Hide;
        }
        private void OnDestroy()
        {
            App.OnStartRequest -= Show;
            App.OnEndRequest -= Hide;
        }
        private void OnEnable()
        {
            // Starts hidden; Show enables it with a request open.
            if (_views < 1)
                this.gameObject.SetActive(false);
        }
        
        public void Show()
        {
            _views++;
            this.gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            // Clamped at zero so an unmatched end cannot make the count negative; the object hides
            // only once every open request has ended.
            _views = _views > 0 ? _views - 1 : 0;
            if (_views < 1)
                this.gameObject.SetActive(false);
        }
    }
}
