/*
 * Shows a speech bubble above a fish for existTime seconds, at most once every `period` seconds.
 * OnStart builds a UI panel under the fish's dialogue anchor and pops it in from zero scale. When
 * the pop-in finishes, Hide waits, shrinks the panel and calls OnStop, which destroys it. The
 * bubble is mirrored on either axis when it would run past the screen edge, and its text is kept
 * upright.
 */
using UnityEngine;

namespace BattleFishAI
{
    public class BFNodeShowDialogue : Node
    {
        public string dialogueStr;
        public float existTime;
        public float period;
        public Vector3 offsetPos;

        protected BFFishAI m_owner;
        protected IBFFish m_fishItf;
        protected GameObject m_panel;
        protected float m_lastShowTime;
        /// <summary>
        /// Length in seconds of both the pop-in and the shrink-out.
        /// </summary>
        protected const float kHideTime = 0.2f;

        public BFNodeShowDialogue(BFFishAI owner)
        {
            m_owner = owner;
            m_fishItf = owner.fishItf;
            isNeedToUpdate = true;
        }

        public override void OnStart()
        {
            // A non-null m_panel means a bubble from an earlier start still exists, so no second
            // bubble is created.
            if (existTime <= 0 || string.IsNullOrEmpty(dialogueStr) || m_panel != null)
            {
                OnStop();
                return;
            }

            // An m_lastShowTime of 0 means the bubble was never shown, so the first start skips
            // the cooldown. For example, with period 5 and a last show 3 s ago, the node stops
            // here.
            if (m_lastShowTime > 0 && Time.realtimeSinceStartup - m_lastShowTime < period)
            {
                OnStop();
                return;
            }

            BFFish fish = m_fishItf as BFFish;
            var dialogue = fish.uiCtrler.dialogueUIHips;
            if (dialogue == null)
            {
                OnStop();
                return;
            }

            mRunState = NodeRunState.Running;

            m_lastShowTime = Time.realtimeSinceStartup;
            m_panel = CommonUi.CreatePanel(dialogue.gameObject, "dialogue", true);
            m_panel.GetComponent<UIPanel>().depth = 1;
            var trans = m_panel.transform;
            trans.localScale = Vector3.zero;
            // The pop-in scales the panel from 0 to 1 over kHideTime, and Hide starts only when it
            // finishes.
            var s = new LitTween.Squence(new LitTween.Tween[] { new LitTween.TweenLocalScale(trans, Vector3.zero, Vector3.one, kHideTime) });
            s.onFinish = Hide;
            LitTween.AddRunner(m_panel, s);

            CreateDialogue();
            // The extra global event is dispatched only when the event type the owner last stored
            // is 12.
            if (m_owner.passEventType == 12)
            {
                EventDispatcher.instance.DispatchEvent("BF_FOLLOW_FISH_LIMIT_TIPS");
            }
        }

        void CreateDialogue()
        {            
            // When the instance is null the panel stays empty, and Hide still removes it later.
            var obj = ResourceManager.instance.Instantiate<GameObject>(32090);
            if (obj != null)
            {
                OnUIInstantiateComplete(obj);
            }
        }

        void OnUIInstantiateComplete(GameObject uiPrefab, params object[] param)
        {
            var trans = uiPrefab.transform;
            trans.parent = m_panel.transform;
            trans.localPosition = offsetPos;
            trans.localEulerAngles = Vector3.zero;
            trans.localScale = Vector3.one;

            // Expects this prefab layout: child 0 is the background sprite, and that sprite's
            // child 0 holds the label.
            var bgTrans = trans.GetChild(0);
            if (bgTrans != null)
            {
                var bgSprite = bgTrans.GetComponent<UISprite>();
                if (bgSprite != null)
                {
                    Vector2 angle = GetEulerAngle(new Vector2(bgSprite.width, bgSprite.height));
                    // The offset is mirrored on each flipped axis: a 180° y rotation negates x,
                    // and a 180° x rotation negates y.
                    trans.localPosition = new Vector2(offsetPos.x*(angle.y == 0 ? 1 : -1), offsetPos.y * (angle.x == 0 ? 1 : -1));
                    trans.localEulerAngles = angle;
                }
                var textTrans = bgTrans.GetChild(0);
                if (textTrans != null)
                {
                    var text = textTrans.GetComponent<UILabel>();
                    if (text != null)
                    {
                        text.text = dialogueStr;
                    }
                    // The world rotation is set to zero so the text stays readable when the bubble
                    // is flipped.
                    textTrans.eulerAngles = new Vector3(0f, 0f, 0f);
                }
            }
        }

        /// <summary>
        /// The flip test works in screen pixels and treats the bubble as centred horizontally and
        /// growing upward. Example: with screen width 1920, the fish at x 1750, offset x 100 and
        /// sprite width 200, 1850+100 = 1950 ≥ 1920, so y flips 180°.
        /// </summary>
        private Vector2 GetEulerAngle(Vector2 size)
        {
            Vector3 worldPos = m_fishItf.moveNow.pos;
            Vector3 screenPos = BFCommon.cam.WorldToScreenPoint(worldPos) + offsetPos;
            float width = screenPos.x + size.x / 2;
            float height = screenPos.y + size.y;
            Vector2 angle = Vector2.zero;
            if (width >= Screen.width) 
            {
                angle.y = 180f;
            }
            if (height > Screen.height)
            {
                angle.x = 180f;
            }
            return angle;
        }

        void Hide()
        {
            if (m_panel == null) return;

            LitTween.Squence s;
            // Example with existTime 3: the sequence waits 2.8 s and then shrinks over 0.2 s, so
            // the bubble is gone about 3.2 s after start, pop-in included. An existTime of
            // kHideTime or less skips the shrink and only waits existTime.
            if (existTime > kHideTime)
            {
                s = new LitTween.Squence(new LitTween.Tween[]{
                    new LitTween.Tween(existTime - kHideTime, null),
                    new LitTween.TweenLocalScale(m_panel.transform, Vector3.one, Vector3.zero, kHideTime)
                });
            }
            else
            {
                s = new LitTween.Squence(new LitTween.Tween[] { new LitTween.Tween(existTime, null) });
            }

            s.onFinish = delegate()
            {
                    // Does nothing when the panel has already been destroyed by another stop.
                    if (m_panel != null)
                    {
                        OnStop();
                    }
                    return;
            };
            LitTween.AddRunner(m_panel, s);
        }

        public override void OnStop()
        {
            base.OnStop();            
            Object.Destroy(m_panel);
        }
    }
}
