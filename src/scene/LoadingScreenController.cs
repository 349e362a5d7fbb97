using UnityEngine;
using System.Collections;
using mercApp.models;
using UnityEngine.UI;
using mercApp;

namespace scene {
    public class LoadingScreenController : MonoBehaviour {

        private const float INITIAL_PROGRESS = 0.17f;

        public Text txtProgress;
		public Slider slider;

        void Awake() {
            //Start at 17%
            slider.value = INITIAL_PROGRESS;

            // P0 formats as a whole percentage, so 0.17 displays as about 17%.
            txtProgress.text = slider.value.ToString("P0");
        }

		public void StartGame () 
        {
            StartCoroutine(DoStart());
		}

        private IEnumerator DoStart() 
        {
            var op = Application.LoadLevelAsync("Game");

            while (!op.isDone) {
                // While progress is at or below 0.17, the pass only waits a frame, so the slider
                // stays at its initial 17% instead of jumping back.
                if (op.progress <= INITIAL_PROGRESS) {
                    yield return null;
                    continue;
                }

                slider.value = op.progress;
                txtProgress.text = op.progress.ToString("P0");
                yield return null;
            }
        }
    }
}
