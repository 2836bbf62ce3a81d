/*
 * Behaviour-tree nodes for fish AI built on Node, NodeContainer and NodeSelect. Parallel starts
 * every child at once and runs until none is still running, while Sequence runs its children one
 * at a time in list order. BFNodeStateJudge starts its child only when the fish's state matches,
 * or differs from, a set value. BFNodeVisibleJudge passes the fish's server or client visibility
 * to SelectStart. The containers call a child's OnUpdate only while it reports Running and needs
 * updating.
 */
namespace BattleFishAI
{
    public class Parallel : NodeContainer
    {
        public Parallel()
        {
        }
        public override void OnStart()
        {
            if (mChildren == null || mChildren.Count <= 0)
            {
                mRunState = NodeRunState.Finish;
                return;
            }
            for (int i = 0, icnt = mChildren.Count; i < icnt; i++)
            {
                Node n = mChildren[i];
                n.OnStart();
            }
            mRunState = NodeRunState.Running;
            isNeedToUpdate = true;
        }

        public override void OnUpdate()
        {
            if (mRunState != NodeRunState.Running)
                return;
            if (mChildren == null)
            {
                mRunState = NodeRunState.Finish;
                return;
            }

            // check running count.
            int finishIdx = 0;
            for (int i = 0, icnt = mChildren.Count; i < icnt; i++)
            {
                Node n = mChildren[i];
                // Children that are running but do not need updating are not called, yet they
                // still keep the Parallel running.
                if (n.runState == NodeRunState.Running && n.isNeedToUpdate)
                {
                    n.OnUpdate();
                }

                if (n.runState != NodeRunState.Running) finishIdx++;                
            }

            // Finishes once every child has stopped running: with three children and two done,
            // finishIdx is 2 and the Parallel stays running.
            if (finishIdx == mChildren.Count)
            {
                mRunState = NodeRunState.Finish;
            }
        }
        
        public override void OnStop()
        {
            if (mChildren != null)
            {
                for (int i = 0, icnt = mChildren.Count; i < icnt; i++)
                {
                    Node n = mChildren[i];
                    if (n.runState == NodeRunState.Running)
                        n.OnStop();
                }
            }
            base.OnStop();
        }

        public override void Add(Node child)
        {
            base.Add(child);
            // A child added while the Parallel is running is started at once, so it joins the
            // children being updated.
            if (mRunState == NodeRunState.Running)
                child.OnStart();                
        }

        public void StopStateMahine()
        {
            if (mRunState != NodeRunState.Running)
                return;
            if (mChildren == null)
                return;
            for (int i = 0, icnt = mChildren.Count; i < icnt; i++)
            {
                Node n = mChildren[i];
                // The exact type must be NodeStateMachine, so subclasses are not stopped; other
                // children and the Parallel itself keep running.
                if (n.runState == NodeRunState.Running && n.GetType() == typeof(NodeStateMachine))
                    n.OnStop();
                
            }
        }
    }

    public class Sequence : NodeContainer
    {
        private int mCurIdx;
        
        public Sequence()
        {
        }

        public override void OnStart()
        {
            if (mChildren == null || mChildren.Count <= 0)
            {
                mRunState = NodeRunState.Finish;
                return;
            }
            mRunState = NodeRunState.Running;
            mCurIdx = 0;
            Node child = mChildren[mCurIdx];
            child.OnStart();
            isNeedToUpdate = true;
        }

        public override void OnUpdate()
        {

            Node child = mChildren[mCurIdx];
            if(child.isNeedToUpdate && child.runState == NodeRunState.Running)
                child.OnUpdate();

            // A finished child moves the index on and starts the next one, which is first updated
            // on the following tick, so each tick advances by at most one child.
            if(child.runState != NodeRunState.Running)
            {
                ++mCurIdx;
                if(mCurIdx >= mChildren.Count)
                {
                    mRunState = NodeRunState.Finish;
                }
                else
                {
                    child = mChildren[mCurIdx];
                    child.OnStart();
                }
            }
        }

        public override void OnStop()
        {
            for(int i =0,icnt = mChildren.Count;i < icnt;++i)
            {
                Node child = mChildren[i];
                if(child.runState == NodeRunState.Running)
                {
                    child.OnStop();
                }
            }

            mRunState = NodeRunState.Finish;
        }
    }

    internal class BFNodeChaseJudge : NodeSelect
    {
        protected IBFFishNodeOwner m_owner;

        public BFNodeChaseJudge(IBFFishNodeOwner owner) : base(owner)
        {
            m_owner = owner;
        }

        public override void OnStart()
        {
            CheckIfEnemyInSearchRange();
        }

        private void CheckIfEnemyInSearchRange()
        {
        }
    }

    public class BFNodeStateJudge : Node
    {
        public BFFishState state;

        public bool equalOrNot;

        public Node node;

        protected IBFFish m_fishItf;

        public BFNodeStateJudge(IBFFish fishItf)
        {
            this.m_fishItf = fishItf;
        }

        public override void OnStart()
        {
            // && binds tighter than ||, so with equalOrNot true the child runs when the states are
            // equal, and with false when they differ. The state is checked only here, not again on
            // update.
            if (equalOrNot && this.state == this.m_fishItf.state || !equalOrNot && this.state != this.m_fishItf.state)
            {
                if (node == null)
                {
                    OnStop();
                }
                else
                {
                    node.OnStart();
                    // The judge marks itself running only when its child needs updates and is
                    // still running; a child that is already done after OnStart is not polled.
                    if (node.isNeedToUpdate && node.runState == NodeRunState.Running)
                    {
                        isNeedToUpdate = true;
                        mRunState = NodeRunState.Running;
                    }                    
                }
            }
            else
            {
                OnStop();
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (isNeedToUpdate && mRunState == NodeRunState.Running &&  node != null && node.isNeedToUpdate && node.runState == NodeRunState.Running)
            {
                node.OnUpdate();
                // The judge finishes as soon as its child stops running.
                if (node.runState != NodeRunState.Running)
                    mRunState = NodeRunState.Finish;
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            if (node != null && node.runState == NodeRunState.Running)
                node.OnStop();
        }
    }

    internal class BFNodeVisibleJudge : NodeSelect
    {
        public int type;

        protected IBFFish m_fishItf;

        public BFNodeVisibleJudge(IBFFishNodeOwner owner) : base(owner)
        {
            this.m_fishItf = owner.fishItf;
        }

        public override void OnStart()
        {
            // A type of 0 selects server visibility; any other value selects client visibility.
            var visible = type == 0 ? m_fishItf.isServerVisible : m_fishItf.isClientVisible;
            SelectStart(visible);
        }
    }
}
