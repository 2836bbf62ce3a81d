/*
 * A named-state machine node and two nodes built around it. NodeState holds a list of states, each
 * with a child node and the name of the state to enter when that child stops running. It starts at
 * startStateName, updates the current child, and switches on the frame after that child finishes.
 * It ends when a state has no node or the next name is not found. NodeStateMachineChangeState
 * forces a jump to a named state from inside the tree. NodeStateMachine adds a side node that runs
 * beside the states and pauses everything while the owner's frozen variable is set.
 */
using System.Collections.Generic;

namespace BattleFishAI
{
    public class NodeState : Node
    {
        /// <summary>
        /// Names should be unique among the states, because the lookup returns the first match.
        /// </summary>
        public class State
        {
            public Node node;
            public string name;
            public string nextNodeName;
        }

        public string startStateName;

        protected State mCurState;
        protected List<State> mStateList;

        public NodeState() { }

        public State curState
        {
            get { return mCurState; }
        }

        public override void OnStart()
        {
            State startState = FindStateByName(startStateName);
            // An empty list, or an empty or unknown start name, leaves the node Finished without
            // starting any child.
            if (mStateList == null || mStateList.Count == 0 || startState == null)
            {
                mRunState = NodeRunState.Finish;
                return;
            }
            isNeedToUpdate = true;
            SwitchToState(startState);
            // Running is set after the switch, so a start state with no node still reports Running
            // until the next OnUpdate finds no child and finishes.
            mRunState = NodeRunState.Running;
        }

        public override void OnUpdate()
        {
            if (mRunState != NodeRunState.Running) return;

            Node child = null;
            if (mCurState != null)
            {
                child = mCurState.node;
            }
            if (child == null)
            {
                mRunState = NodeRunState.Finish; return;
            }

            // A finished child moves the machine to nextNodeName, and the new child gets its first
            // OnUpdate on the following frame. An empty or unknown next name ends the machine.
            if (child.runState != NodeRunState.Running)
            {
                SwitchToState(mCurState.nextNodeName);
            }
            else if (child.isNeedToUpdate)
            {
                child.OnUpdate();
            }
        }

        public override void OnStop()
        {
            mRunState = NodeRunState.Finish;
            Node child = null;
            if (mCurState != null)
            {
                child = mCurState.node;
            }
            if (child != null && child.runState == NodeRunState.Running)
            {
                child.OnStop();
            }
        }

        public void AddState(State state)
        {
            if (mStateList == null)
            {
                mStateList = new List<State>();
            }
            mStateList.Add(state);
        }

        public virtual void SwitchToState(string stateName)
        {
            State toState = FindStateByName(stateName);
            SwitchToState(toState);
        }

        private State FindStateByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (mStateList == null)
            {
                return null;
            }
            // Linear search; the first state with a matching name wins.
            for (int i = 0, count = mStateList.Count; i < count; i++)
            {
                State state = mStateList[i];
                if (state.name == name)
                {
                    return state;
                }
            }
            return null;
        }

        protected virtual void SwitchToState(State toState)
        {
            if (mCurState != null)
            {
                Node child = mCurState.node;
                // Only a running child is stopped; a child that has already finished is left as it
                // is.
                if (child != null && child.runState == NodeRunState.Running)
                {
                    child.OnStop();
                }
                mCurState = null;
            }

            mCurState = toState;
            Node nextChild = null;
            if (mCurState != null)
            {
                nextChild = mCurState.node;
            }

            if (nextChild != null)
            {
                nextChild.OnStart();
            }
            else
            {
                mRunState = NodeRunState.Finish;
            }
        }
    }

    internal class NodeStateMachineChangeState : Node
    {
        public string nextNodeName;

        protected IBFFishNodeOwner mOwner;
        protected NodeState mStateMachineNode;

        public NodeStateMachineChangeState(NodeState node, IBFFishNodeOwner owner)
        {
            mOwner = owner;
            mStateMachineNode = node;
        }

        public override void OnStart()
        {
            // Marked Finished before the switch, so when this node is the machine's current child,
            // the switch does not call OnStop on it.
            mRunState = NodeRunState.Finish;
            isNeedToUpdate = false;

            // The switch runs the target state's OnStart at once, inside this call.
            mStateMachineNode.SwitchToState(nextNodeName);

        }
    }

    internal class NodeStateMachine : NodeState
    {
        public Node node;
        protected IBFFishNodeOwner mOwner;

        public NodeStateMachine(IBFFishNodeOwner owner)
        {
            mOwner = owner;
        }


        public override void OnStart()
        {
            base.OnStart();

            // The side node starts even when the state part failed to start; the next OnUpdate
            // then stops it.
            if (node != null)
            {
                node.OnStart();
            }
        }

        public override void OnUpdate()
        {
            // Any non-null frozen value skips both the state update and the side-node update for
            // this frame, so children's deltaTime timers do not advance.
            if (mOwner.GetVar("frozen") != null)
            {
                return;
            }

            base.OnUpdate();

            // Once the state part has ended, the side node is stopped as well and is no longer
            // updated.
            if (mRunState != NodeRunState.Running)
            {
                if (node != null && node.runState == NodeRunState.Running)
                {
                    node.OnStop();
                }
                return;
            }

            if (node != null && node.isNeedToUpdate && node.runState == NodeRunState.Running)
            {
                node.OnUpdate();
            }
        }

        public override void OnStop()
        {

            // The side node is stopped before the current state's child.
            if (node != null && node.runState == NodeRunState.Running)
            {
                node.OnStop();
            }

            base.OnStop();

        }

        public override void SwitchToState(string stateName)
        {
            base.SwitchToState(stateName);
        }
    }
}
