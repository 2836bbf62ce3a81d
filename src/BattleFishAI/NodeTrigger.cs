/*
 * Finishes as soon as it starts and delivers its configured event type and parameters to the
 * target node's OnEvent; a NodeReceiveEvent target starts its own child in response.
 */
namespace BattleFishAI
{
    public class NodeTrigger : Node
    {
        public int eventType;
        public object param;
        public object triggerParam;
        public Node node;

        public override void OnStart()
        {
            base.OnStart();
            if (node != null)
            {
                node.OnEvent(eventType, param, triggerParam);
            }
        }
    }
}
