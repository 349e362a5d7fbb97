/*
 * Base for a chain of tutorial steps: each holds a name, text and optional successor, and
 * completion is stored in PlayerPrefs as 1 under the name.
 */
using UnityEngine;

namespace mercApp.tutorial
{
    public abstract class ATutorialStep 
    {
        protected string _name = null;
        protected string _text = null;

        protected ATutorialStep _successor = null;

        public string text
        {
            get { return _text; }
            private set { }
        }

        public virtual bool Init()
        {
            return true;
        }

        public virtual ATutorialStep Continue()
        {
            // Only the last step in a chain marks the name completed; earlier steps just return
            // their successor.
            if (_successor == null)
                Complete();
			return GetSuccessor();
        }

		public virtual void Complete()
		{
			PlayerPrefs.SetInt(_name, 1);
		}

		public ATutorialStep GetSuccessor()
		{
			return _successor;
		}

        /**
         * Checks, whether the step has been completed.
         * 
         * @return bool
         */
        public bool IsCompleted()
        {
            return PlayerPrefs.GetInt(_name) == 1;
        }
    }
}
