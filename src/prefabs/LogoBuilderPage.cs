/*
 * Page for building a logo from layered parts, with a preview and one selector per layer. Awake
 * reparents the preview and the selectors, passes them the type, subscribes to selector changes
 * and resets their scales to one. SetLogo loads an image string into the preview and sets each
 * selector from its layer's sprite name. Any selector change rebuilds the preview from the first
 * three selectors.
 */
using UnityEngine;

namespace prefabs {
	public class LogoBuilderPage : Page {
		
		public	GameObject      _previewLayer;
		public	Logo            _preview;
		public	GameObject      _selectorContainer;
		public	LogoLayerSelector[] _layerSelectors;
		
		public	string          _type;
		
		void Awake() {
			_preview.type = _type;
			_preview.transform.SetParent(_previewLayer.transform);
			_preview.gameObject.SetActive(true);
			
			foreach(var selector in _layerSelectors) {
				selector.type = _type;
				selector.transform.SetParent(_selectorContainer.transform);
				selector.gameObject.SetActive(true);
				selector.onValueChanged += OnLayerUpdated;
			}
			
			// scale layers
			_preview.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			foreach (Transform child in _selectorContainer.transform) {
				child.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
		
		public override string GetTitle() {
			return mercApp.models.Models.i18n.Get("profile.editLogo");
		}
		
		public void SetLogo(string type, string imageString) {
			_type = type;
			_preview.SetData(type, imageString);
			
			// Selectors are indexed by layer index, so there must be at least as many selectors as
			// preview layers.
			for (int i = 0; i < _preview._layer.Length; i++) {
				LogoLayerSelector selector = _layerSelectors[i];
				string layerName           = _preview._layer[i].sprite.name;
				
				selector.type = type;
				// Each sprite name must parse as an integer, or int.Parse throws.
				selector.SetActive(int.Parse(layerName));
			}
		}
		
		private void OnLayerUpdated() {
			_preview.SetData(
				_layerSelectors[0].active,
				_layerSelectors[1].active,
				_layerSelectors[2].active
				);
		}
	}
}
