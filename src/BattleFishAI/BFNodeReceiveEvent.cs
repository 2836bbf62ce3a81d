/*
 * Holds two control nodes for the fish tree. NodeReceiveEvent registers an event trigger with its
 * owner while it runs; for each delivered event it stores the event type and parameter on the
 * owner and starts its child unless the child is already running. NodeSelect reads the owner's ans
 * value, then starts the yes or the no branch and runs it until that branch finishes.
 */
using UnityEngine;

namespace BattleFishAI
{
    internal class NodeReceiveEvent : Node
    {
        public EventTrigger msgTrigger;
        public Node node;

        protected IBFFishNodeOwner mOwner;

        public NodeReceiveEvent(IBFFishNodeOwner owner)
        {
            mOwner = owner;
        }

        public override void OnEvent(int type, object param, object triggerParam)
        {
            mRunState = NodeRunState.Running;
            // Only this method sets isNeedToUpdate to true, so OnUpdate forwards nothing to the
            // child until the first event arrives.
            isNeedToUpdate = true;
            
            // These are stored on the owner before the child starts, so the child can read them in
            // its OnStart, as BFNodeShowDialogue does with passEventType.
            mOwner.passEventType = type;
            mOwner.passParam = param;
            // An event that arrives while the child is still running does not restart it; it only
            // overwrites passEventType and passParam.
            if (node != null && node.runState != NodeRunState.Running)
            {
                node.OnStart();
            }
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;
            mOwner.RegisterEventTrigger(msgTrigger);
        }

        public override void OnUpdate()
        {
            if (isNeedToUpdate && node != null && node.isNeedToUpdate && node.runState == NodeRunState.Running)
            {
                node.OnUpdate();
            }
        }

        public override void OnStop()
        {
            mRunState = NodeRunState.Finish;

            if (node != null && node.runState == NodeRunState.Running)
            {
                node.OnStop();
            }
            isNeedToUpdate = false;
            // The msgTrigger given at start is the one unregistered, so it must not be replaced
            // while the node runs.
            mOwner.UnregisterEventTrigger(msgTrigger);
        }
    }

    internal class NodeSelect : Node
    {
        protected IBFFishNodeOwner mOwner;
        public Node nodeYes;
        public Node nodeNo;

        protected Node mSelectNode;

        public NodeSelect(IBFFishNodeOwner owner)
        {
            mOwner = owner;
        }

        public override void OnStart()
        {
            bool ans = ObjectToBoolEx(mOwner.ans);
            SelectStart(ans);
        }

        protected virtual void SelectStart(bool ans)
        {
            mSelectNode = ans ? nodeYes : nodeNo;
            if (mSelectNode == null)
            {
                OnStop();
                return;
            }
            mRunState = NodeRunState.Running;
            mSelectNode.OnStart();
            // Copies the branch's flag, so a branch that needs no updates also keeps this node
            // from being updated by a parent that checks the flag.
            isNeedToUpdate = mSelectNode.isNeedToUpdate;
            // A branch that finishes inside its own OnStart ends this node at once.
            if (mSelectNode == null || mSelectNode.runState != NodeRunState.Running)
            {
                OnStop();
            }
        }

        /// <summary>
        /// null gives false, a boxed bool gives its own value, and any other object gives true; for
        /// example, a boxed int 0 counts as true.
        /// </summary>
        protected bool ObjectToBoolEx(object ans)
        {
            if (ans == null)
            {
                return false;
            }
            else if (ans.GetType() == typeof(bool))
            {
                return (bool)ans;
            }
            return true;
        }

        public override void OnUpdate()
        {
            if (mSelectNode == null)
            {
                OnStop();
                return;
            }
            if (mSelectNode.isNeedToUpdate && mSelectNode.runState == NodeRunState.Running)
            {
                mSelectNode.OnUpdate();
            }
            // Checked after the update, so a branch that finishes this frame stops this node in
            // the same frame.
            if (mSelectNode.runState != NodeRunState.Running)
            {
                OnStop();
            }
        }

        public override void OnStop()
        {
            if (mSelectNode != null && mSelectNode.runState == NodeRunState.Running)
            {
                mSelectNode.OnStop();
            }
            base.OnStop();
        }
    }
}
