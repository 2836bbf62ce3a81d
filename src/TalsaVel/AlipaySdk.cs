using UnityEngine;

namespace TalsaVel {
    /// <summary>
    /// Exposes an IAlipaySdk through a static getter that calls Init whenever the stored instance
    /// is null.
    /// </summary>
    public class AlipaySdk
    {
        private static IAlipaySdk s_instance;

        public static IAlipaySdk instance {
            get {
                if (s_instance == null) {
                    Init();
                }
                return s_instance;
            }
        }

        private static void Init() {
            
        }

    }
}
