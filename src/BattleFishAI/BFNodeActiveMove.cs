/*
 * Switches the fish's movement controller on or off, by the flag given at construction, and
 * finishes inside OnStart; the fish must be a BFFish for the cast to work.
 */
using BattleFishAI;

namespace BattleFishAI
{
    internal class BFNodeActiveMove : Node
    {
        protected bool m_activeMove;
        protected IBFFish m_fishItf;

        public BFNodeActiveMove(IBFFish fishItf, bool activeMove)
        {
            m_fishItf = fishItf;
            m_activeMove = activeMove;
        }
        public override void OnStart()
        {
            BFFish fish = m_fishItf as BFFish;
            fish.moveCtrler.Active(m_activeMove);
            mRunState = NodeRunState.Finish;
        }
    }
}
