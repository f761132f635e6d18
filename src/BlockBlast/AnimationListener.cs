using System;
using UnityEngine;

namespace BlockBlast {
    /// <summary>
    /// Sits on the animated sprite. The clips' events call the two methods, which raise the events
    /// that PlayObject listens to.
    /// </summary>
    public class AnimationListener : MonoBehaviour {
        public event Action OnDestroyAnimFinish;
        public event Action OnChangeAnimFinish;

        public void DestroyAnimFinish() {
            if(OnDestroyAnimFinish != null) OnDestroyAnimFinish();
        }

        public void ChangeAnimFinish() {
            if(OnChangeAnimFinish != null) OnChangeAnimFinish();
        }
    }
}
