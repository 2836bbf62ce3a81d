/*
 * Base types for a node tree that drives fish behaviour. Each node exposes a run state, and
 * parents in the other files start a child, call its OnUpdate only while it is Running and
 * isNeedToUpdate is set, and stop it. The base OnStart finishes at once, so a node meant to last
 * must set Running itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleFishAI
{
    public class Node
    {
        public bool isNeedToUpdate;
        public string name;
        protected NodeRunState mRunState;

        public NodeRunState runState
        {
            get { return mRunState; }
        }

        public virtual void OnEvent(int cmd, object param, object triggerParam) { }

        public virtual void OnStart()
        {
            mRunState = NodeRunState.Finish;
        }

        public virtual void OnUpdate() { }

        public virtual void OnStop()
        {
            mRunState = NodeRunState.Finish;
        }
    }

    public abstract class NodeContainer : Node
    {
        protected List<Node> mChildren;

        protected NodeContainer() { }

        public virtual void Add(Node child)
        {
            // The list is created on the first Add, so a Remove before any Add does nothing.
            if (mChildren == null)
            {
                mChildren = new List<Node>();
            }

            mChildren.Add(child);
        }

        public virtual void Remove(Node c)
        {
            if (mChildren != null)
            {
                mChildren.Remove(c);
            }
        }
    }
}
