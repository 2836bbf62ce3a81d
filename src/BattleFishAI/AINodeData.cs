/*
 * Reads a behaviour graph for a fish AI from a binary stream and builds linked runtime Node
 * objects from it. ReadList runs in two passes over the stream. The first pass reads every node
 * body, picking a reader from s_readFuncTab by the type id stored in the stream. The second pass
 * reads every node's link list. GenNode also runs in two passes: it creates a Node for every entry
 * after the root, then lets each entry wire its children by list index. It returns the node that
 * the root's first link points to. State and state-machine entries hold nested AINodeData lists,
 * so both reading and generation recurse, passing a GenCtx down.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using Object = UnityEngine.Object;

namespace BattleFishAI
{
    /// <summary>
    /// Holds one level of a node graph. mNodeList is null until ReadList reads a non-empty list, so
    /// ReadList must run before GenNode.
    /// </summary>
    internal class AINodeData
    {
        /// <summary>
        /// Signature shared by every per-type reader. It gets the owning list, the isAllData flag
        /// and the stream positioned at the start of the node body, and returns the filled data
        /// object.
        /// </summary>
        public delegate NodeData NodeReadFunc(AINodeData reader, bool isAllData, BinaryReader rb);

        /// <summary>
        /// The position in this array is the nodeTypeId written in the stream. For example, id 3
        /// selects NodeSequenceData.Read and id 0 builds a plain NodeData. Inserting or reordering
        /// entries changes which reader every stored id maps to.
        /// </summary>
        private static NodeReadFunc[] s_readFuncTab = new NodeReadFunc[]
	    {
            NodeData.NodeRead,              // Base
            NodeParallelData.Read,          // NodeParallel
            NodeRootData.Read,              // NodeRoot
            NodeSequenceData.Read,          // NodeSequence
            NodeStateData.Read,             // NodeState
            NodeStateMachineData.Read,      // NodeStateMachine
            NodeReceiveEventData.Read,      // NodeReceiveEvent
            NodeStateMachineChangeStateData.Read,   // NodeStateMachineChangeState

            NodeFishWanderData.Read,
            NodePlayParticleData.Read,

            NodeTweenScaleData.Read,
            BFNodeTweenPosData.Read,
            NodeWaitTimeData.Read,
            NodeEnergyToFishData.Read,

            NodeStateJudgeData.Read,
            BFNodeShowDialogueData.Read,

            NodeActiveMoveData.Read,
            NodeFlipScaleData.Read,
            NodeVisibleJudgeData.Read,
            NodeRotateSelfData.Read,
            NodeBFNodeAutoRotateData.Read,
            NodeLevelUpAniData.Read,
            NodeChaseJudgeData.Read,
            NodeChaseData.Read,
            BFNodeFightBackData.Read,
            NodeKingLevelUpEffData.Read,
	    };

        /// <summary>
        /// Maps a stored type id to its reader. Ids below 0 or past the table end give null, which
        /// ReadList treats as an unknown node.
        /// </summary>
        protected static NodeReadFunc GetReadFunc(int idx)
        {
            if (idx < 0 || idx >= s_readFuncTab.Length)
            {
                return null;
            }
            return s_readFuncTab[idx];
        }

        /// <summary>
        /// Entry 0 is always the root (ReadList enforces this). Link indices read from the stream
        /// refer to positions in this list.
        /// </summary>
        protected List<NodeData> mNodeList;
        public List<NodeData> nodeList { get { return mNodeList; } }

        /// <summary>
        /// Base data for one graph entry. Subclasses override ReadToNode to read their extra
        /// fields, Gen to create their runtime Node, and LinkToNode to attach children.
        /// </summary>
        public class NodeData
        {
            public string name;
            /// <summary>
            /// Indices into the same list, in stream order. Stays null when the stream gives a link
            /// count of 0.
            /// </summary>
            public int[] linkNodeIdxArr;

            /// <summary>
            /// Reader for type id 0. It only reads the common header, and its Gen creates a plain
            /// Node.
            /// </summary>
            public static NodeData NodeRead(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeData ret = new NodeData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            /// <summary>
            /// Called once per GenNode pass, before any Link call. The returned node is stored at
            /// this entry's index so other entries can link to it.
            /// </summary>
            public virtual Node Gen(GenCtx genCtx)
            {
                return new Node() {name = this.name};
            }

            /// <summary>
            /// Walks the stored indices in order and hands each target node to LinkToNode. An index
            /// outside nodeArr is passed on as a null child rather than skipped, so subclasses
            /// receive null for it.
            /// </summary>
            public virtual void Link(Node myNode, Node[] nodeArr)
            {
                if (linkNodeIdxArr == null)
                {
                    return;
                }
                for (int idx = 0; idx < linkNodeIdxArr.Length; ++idx)
                {
                    int linkIdx = linkNodeIdxArr[idx];
                    Node nc = null;
                    if (0 <= linkIdx && linkIdx < nodeArr.Length)
                    {
                        nc = nodeArr[linkIdx];
                    }
                    LinkToNode(myNode, nc);
                }
            }

            /// <summary>
            /// Default for entries that take no children. Any links they have are read from the
            /// stream but ignored here.
            /// </summary>
            public virtual void LinkToNode(Node myNode, Node nc)
            {
            }

            /// <summary>
            /// Common header. With isAllData the stream holds two floats (x, y) that are read and
            /// discarded, followed by the name. Without it nothing is read here and name stays
            /// null.
            /// </summary>
            public virtual void ReadToNode( bool isAllData, BinaryReader rb)
            {
                if (isAllData)
                {
                    rb.ReadSingle();        // x
                    rb.ReadSingle();        // y
                    name = rb.ReadString();
                }
            }

            /// <summary>
            /// Link record layout: one int32 that is read and not kept, then an int32 count, then
            /// that many int32 node indices. A negative count makes the array allocation throw.
            /// </summary>
            public void ReadLinkData(bool isAllData, BinaryReader rb)
            {
                rb.ReadInt32();
                int linkcnt = rb.ReadInt32();
                if (linkcnt == 0)
                {
                    return;
                }
                linkNodeIdxArr = new int[linkcnt];
                for (int idx = 0; idx < linkcnt; ++idx)
                {
                    linkNodeIdxArr[idx] = rb.ReadInt32();
                }
            }

            /// <summary>
            /// Runs in ReadList's second pass, after every node body has been read. That is why
            /// link records sit after all bodies in the stream.
            /// </summary>
            public virtual void ReadLink(bool isAllData, BinaryReader rb, List<NodeData> nodeList)
            {
                ReadLinkData(isAllData, rb);
            }
        }


        /// <summary>
        /// Generation context passed down while building nodes. It carries the fish, the enclosing
        /// state machine and the enclosing state. Nested levels get a new GenCtx, so an inner level
        /// never changes the outer one.
        /// </summary>
        public class GenCtx
        {
            public BFFishAI fish;
            public NodeState.State curState;
            public NodeState curStMch;
        }

        /// <summary>
        /// Produces a Parallel node. Every linked entry becomes a child.
        /// </summary>
        private class NodeParallelData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeParallelData ret = new NodeParallelData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            public override Node Gen(GenCtx genCtx)
            {
                Parallel n = new Parallel() { name = this.name };
                return n;
            }

            /// <summary>
            /// Children are added in the order of linkNodeIdxArr. An out-of-range index adds a null
            /// child.
            /// </summary>
            public override void LinkToNode(Node myNode, Node nc)
            {
                Parallel pln = myNode as Parallel;
                pln.Add(nc);
            }
        }

        /// <summary>
        /// Entry 0 of every list. It creates no runtime node. Its only job is to name the entry
        /// node through its first link.
        /// </summary>
        private class NodeRootData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeRootData ret = new NodeRootData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            /// <summary>
            /// Index into the same list of the node GenNode returns. In a state machine's list it
            /// is the start state.
            /// </summary>
            public int fristNodeIndex;

            public override Node Gen(GenCtx genCtx)
            {
                return null;
            }

            /// <summary>
            /// Requires at least one link. With a link count of 0, linkNodeIdxArr stays null and
            /// reading element 0 throws. Any further links are read and ignored.
            /// </summary>
            public override void ReadLink(bool isAllData, BinaryReader rb, List<NodeData> nodeList)
            {
                ReadLinkData(isAllData, rb);
                fristNodeIndex = linkNodeIdxArr[0];
            }
        }

        /// <summary>
        /// Produces a Sequence node. Its children are added in link order, like Parallel. Unlike
        /// Parallel, the created node is not given this entry's name.
        /// </summary>
        private class NodeSequenceData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeSequenceData ret = new NodeSequenceData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            public override Node Gen(GenCtx genCtx)
            {
                Sequence n = new Sequence();
                return n;
            }

            public override void LinkToNode(Node myNode, Node nc)
            {
                Sequence seq = myNode as Sequence;
                seq.Add(nc);
            }
        }

        /// <summary>
        /// One state inside a state machine. Its body holds a complete nested graph, so reading
        /// recurses into a new AINodeData.
        /// </summary>
        public class NodeStateData : NodeData
        {
            /// <summary>
            /// This reader does not use ReadToNode. Its layout reads the name even when isAllData
            /// is false, unlike the base header. The layout is: optional x, y, then name,
            /// nextNodeName, then the nested list including its own link records.
            /// </summary>
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeStateData ret = new NodeStateData();
                if (isAllData)
                {
                    rb.ReadSingle();
                    rb.ReadSingle();
                }
                ret.name = rb.ReadString();
                ret.nextNodeName = rb.ReadString();
                AINodeData stNd = new AINodeData();
                stNd.ReadList(isAllData, rb);
                ret.stData = stNd;
                return ret;
            }

            public string nextNodeName;
            public AINodeData stData;

            /// <summary>
            /// Builds a State whose node is the nested graph's entry node. A fresh context points
            /// curState at the new State while keeping the same fish and state machine, so nodes
            /// inside can refer to their own state.
            /// </summary>
            public NodeState.State GenState(GenCtx genCtx)
            {
                NodeState.State n = new NodeState.State();
                n.name = name;
                n.nextNodeName = nextNodeName;
                GenCtx ctx = new GenCtx() { fish = genCtx.fish, curStMch = genCtx.curStMch, curState = n };
                n.node = this.stData.GenNode(ctx);

                return n;
            }

            /// <summary>
            /// States are built only through GenState from NodeStateMachineData.Gen. A state entry
            /// placed in an ordinary list makes GenNode throw here.
            /// </summary>
            public override Node Gen(GenCtx genCtx)
            {
                throw new Exception("NodeStateData:Error:Should not call Gen Node Function");
            }
        }

        /// <summary>
        /// A state machine whose nested list has a root at index 0 and state entries at every other
        /// index.
        /// </summary>
        public class NodeStateMachineData : NodeData
        {
            /// <summary>
            /// Only the optional header is read before the nested list. Without isAllData there is
            /// no name in the stream.
            /// </summary>
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeStateMachineData ret = new NodeStateMachineData();
                if (isAllData)
                {
                    rb.ReadSingle();
                    rb.ReadSingle();
                    ret.name = rb.ReadString();
                }
                ret.stMchData = new AINodeData();
                ret.stMchData.ReadList(isAllData, rb);
                return ret;
            }


            public AINodeData stMchData;

            /// <summary>
            /// Creates the machine first so the context can carry it as curStMch. Nested
            /// change-state nodes then bind to this machine.
            /// </summary>
            public override Node Gen(GenCtx genCtx)
            {
                NodeStateMachine stmch = new NodeStateMachine(genCtx.fish);
                GenCtx ctx = new GenCtx() { fish = genCtx.fish, curStMch = stmch, curState = genCtx.curState };
                List<NodeData> dataList = stMchData.nodeList;
                // Index 0 is skipped because it is the root. Every other entry is cast to
                // NodeStateData, so any other entry type there gives null and the GenState call
                // throws.
                for (int idx = 1, count = dataList.Count; idx < count; ++idx)
                {
                    NodeStateData ndStData = dataList[idx] as NodeStateData;
                    NodeState.State st = ndStData.GenState(ctx);
                    stmch.AddState(st);
                }
                // The start state is chosen by name. If the root's first link is 2, the name of
                // the state at list index 2 becomes startStateName.
                NodeRootData rootNode = dataList[0] as NodeRootData;
                NodeStateData stNd = dataList[rootNode.fristNodeIndex] as NodeStateData;
                stmch.startStateName = stNd.name;

                return stmch;
            }
        }



        /// <summary>
        /// Node that switches the enclosing state machine to a named state.
        /// </summary>
        private class NodeStateMachineChangeStateData : NodeData
        {
            private string nextStateName;

            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeStateMachineChangeStateData ret = new NodeStateMachineChangeStateData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            /// <summary>
            /// The target state name follows the common header, and it is read whether or not
            /// isAllData is set.
            /// </summary>
            public override void ReadToNode( bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                nextStateName = rb.ReadString();
            }

            /// <summary>
            /// Binds to genCtx.curStMch. It is only set when generation runs inside
            /// NodeStateMachineData.Gen or the caller passes one to GenNode, otherwise it is null
            /// here.
            /// </summary>
            public override Node Gen(GenCtx genCtx)
            {
                Node nd = new NodeStateMachineChangeState(genCtx.curStMch, genCtx.fish) { nextNodeName = this.nextStateName };
                return nd;
            }
        }

        /// <summary>
        /// Node that waits for an event and then runs a single linked child.
        /// </summary>
        public class NodeReceiveEventData : NodeData
        {
            public int eventType;
            private System.Object eventParam;

            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeReceiveEventData ret = new NodeReceiveEventData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            /// <summary>
            /// Repeats the base header inline, then reads an int16 event type and a tagged
            /// parameter via ReadEventParam.
            /// </summary>
            public override void ReadToNode( bool isAllData, BinaryReader rb)
            {
                if (isAllData)
                {
                    rb.ReadSingle();        // x
                    rb.ReadSingle();        // y
                    this.name = rb.ReadString();
                }
                eventType = rb.ReadInt16();
                eventParam = ReadEventParam(rb);
            }

            /// <summary>
            /// The trigger and the node point at each other. The trigger carries the type and
            /// parameter read from the stream.
            /// </summary>
            public override Node Gen(GenCtx genCtx)
            {
                NodeReceiveEvent nd = new NodeReceiveEvent(genCtx.fish);
                EventTrigger msgTgr = new EventTrigger();
                msgTgr.eventType = this.eventType;
                msgTgr.eventParam = this.eventParam;
                msgTgr.node = nd;
                nd.msgTrigger = msgTgr;
                return nd;
            }

            /// <summary>
            /// Only one child is kept. With several links, each one overwrites node, so the last
            /// link wins.
            /// </summary>
            public override void LinkToNode(Node myNode, Node nc)
            {
                NodeReceiveEvent nreNode = myNode as NodeReceiveEvent;
                nreNode.node = nc;
            }
        }

        /// <summary>
        /// Base for two-way branches. The first link becomes nodeYes and every later link becomes
        /// nodeNo. count tracks how many links have been applied.
        /// </summary>
        private class NodeSelectData : NodeData
        {
            protected int count;

            public static NodeData NodeSelectRead(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeSelectData ret = new NodeSelectData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            /// <summary>
            /// Resets count so linking starts at nodeYes again each time the graph is generated.
            /// Gen always runs before Link for the same entry.
            /// </summary>
            public override Node Gen(GenCtx genCtx)
            {
                NodeSelect ns = new NodeSelect(genCtx.fish);
                count = 0;
                return ns;
            }

            /// <summary>
            /// With three links, the first goes to nodeYes, the second to nodeNo, and the third
            /// overwrites nodeNo. The generated node must be a NodeSelect, or ns is null and the
            /// assignment throws.
            /// </summary>
            public override void LinkToNode(Node myNode, Node nc)
            {
                NodeSelect ns = myNode as NodeSelect;
                if (count == 0)
                {
                    ns.nodeYes = nc;
                }
                else
                {
                    ns.nodeNo = nc;
                }
                ++count;
            }
        }

        /// <summary>
        /// Wander settings. They appear in the stream only when the active flag is set.
        /// </summary>
        private class NodeFishWanderData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeFishWanderData ret = new NodeFishWanderData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            /// <summary>
            /// Defaults used when m_active is false: 3000, 5000 and 100. In that case the stream
            /// holds only the boolean.
            /// </summary>
            private bool m_active = false;
            private int m_periodMin = 3000;
            private int m_periodMax = 5000;
            private int m_percent = 100;

            public override void ReadToNode( bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                m_active = rb.ReadBoolean();
                if (m_active)
                {
                    m_periodMin = rb.ReadInt32();
                    m_periodMax = rb.ReadInt32();
                    m_percent = rb.ReadInt32();
                }

            }

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeFishWander nd = new BFNodeFishWander(genCtx.fish, m_periodMin, m_periodMax, m_percent, m_active);
                return nd;
            }
        }

        /// <summary>
        /// Particle settings read after the common header.
        /// </summary>
        private class NodePlayParticleData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodePlayParticleData ret = new NodePlayParticleData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private int resId;
            private Vector3 localPos;
            private Vector3 localRot;
            private float particleScale;
            private float existTime;
            private BFFishParticleParentType type;
            private bool onFishPos;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodePlayParticle n = new BFNodePlayParticle(genCtx.fish.fishItf)
                {
                    resId = resId,
                    localPos = localPos,
                    localRot = localRot,
                    particleScale = particleScale,
                    existTime = existTime,
                    type = type,
                    onFishPos = onFishPos
                };
                return n;
            }

            /// <summary>
            /// Body layout: int32 resId, three floats position, three floats rotation, float scale,
            /// float existTime, int16 parent type, bool onFishPos.
            /// </summary>
            public override void ReadToNode( bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                resId = rb.ReadInt32();
                localPos = new Vector3(rb.ReadSingle(), rb.ReadSingle(), rb.ReadSingle());
                localRot = new Vector3(rb.ReadSingle(), rb.ReadSingle(), rb.ReadSingle());
                particleScale = rb.ReadSingle();
                existTime = rb.ReadSingle();
                type = (BFFishParticleParentType)rb.ReadInt16();
                onFishPos = rb.ReadBoolean();
            }
        }

        /// <summary>
        /// Body layout: three floats, in the order scaleFrom, scaleTo, duration.
        /// </summary>
        private class NodeTweenScaleData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeTweenScaleData ret = new NodeTweenScaleData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private float scaleFrom;
            private float scaleTo;
            private float duration;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeTweenScale n = new BFNodeTweenScale(genCtx.fish.fishItf)
                {
                    scaleFrom = this.scaleFrom,
                    scaleTo = scaleTo,
                    duration = this.duration
                };
                return n;
            }

            public override void ReadToNode( bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                scaleFrom = rb.ReadSingle();
                scaleTo = rb.ReadSingle();
                duration = rb.ReadSingle(); 
            }
        }

        /// <summary>
        /// Body layout: two floats for a planar offset, then a float duration.
        /// </summary>
        private class BFNodeTweenPosData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                BFNodeTweenPosData ret = new BFNodeTweenPosData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private BFVector3 posOffset;
            private float duration;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeTweenPos n = new BFNodeTweenPos(genCtx.fish.fishItf)
                {
                    posOffset = posOffset,
                    duration = this.duration
                };
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                // The two floats are wrapped as a BFVector2 and turned into the BFVector3 stored
                // in posOffset by BFCommon.PlaneRotToWorldRot.
                this.posOffset = BFCommon.PlaneRotToWorldRot(new BFVector2((BFFloat)rb.ReadSingle(),
                                                                           (BFFloat)rb.ReadSingle()));
                duration = rb.ReadSingle();
            }
        }

        /// <summary>
        /// Body layout: one float wait time, passed to the node's constructor.
        /// </summary>
        private class NodeWaitTimeData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeWaitTimeData ret = new NodeWaitTimeData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private float waitTime;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeWaitTime n = new BFNodeWaitTime(waitTime);
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                waitTime = rb.ReadSingle();
            }
        }

        /// <summary>
        /// Body layout: int32 resId, then float time.
        /// </summary>
        private class NodeEnergyToFishData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeEnergyToFishData ret = new NodeEnergyToFishData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private int resId;
            private float time;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeEnergyToFish n = new BFNodeEnergyToFish(genCtx.fish.fishItf)
                {
                    resId = resId,
                    time = time
                };
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                resId = rb.ReadInt32();
                time = rb.ReadSingle();
            }
        }


        /// <summary>
        /// Condition node with one linked child.
        /// </summary>
        private class NodeStateJudgeData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeStateJudgeData ret = new NodeStateJudgeData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private BFFishState state;
            private bool equalOrNot;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeStateJudge n = new BFNodeStateJudge(genCtx.fish.fishItf)
                {
                    state = this.state,
                    equalOrNot = equalOrNot
                };
                return n;
            }

            /// <summary>
            /// Body layout: int16 cast to BFFishState, then the equalOrNot flag.
            /// </summary>
            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                state = (BFFishState)rb.ReadInt16();
                equalOrNot = rb.ReadBoolean();
            }

            /// <summary>
            /// Only one child is kept. Each link overwrites node, so the last one wins.
            /// </summary>
            public override void LinkToNode(Node myNode, Node nc)
            {
                BFNodeStateJudge regNode = myNode as BFNodeStateJudge;
                regNode.node = nc;
            }
        }

        /// <summary>
        /// Body layout: dialogue string, existTime, period, then two floats for the offset.
        /// </summary>
        private class BFNodeShowDialogueData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                BFNodeShowDialogueData ret = new BFNodeShowDialogueData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private string dialogueStr;
            private float existTime;
            private float period;
            private Vector3 offsetPos;


            public override Node Gen(GenCtx genCtx)
            {
                BFNodeShowDialogue n = new BFNodeShowDialogue(genCtx.fish)
                {
                    dialogueStr = dialogueStr,
                    existTime = existTime,
                    period = period,
                    offsetPos = this.offsetPos
                };
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                dialogueStr = rb.ReadString();
                existTime = rb.ReadSingle();
                period = rb.ReadSingle();
                // Only x and y are stored in the stream. z is always 0.
                offsetPos = new Vector3(rb.ReadSingle(), rb.ReadSingle(), 0);
            }
        }

        /// <summary>
        /// Body layout: one boolean, passed to the node's constructor.
        /// </summary>
        private class NodeActiveMoveData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeActiveMoveData ret = new NodeActiveMoveData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private bool activeMove;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeActiveMove n = new BFNodeActiveMove(genCtx.fish.fishItf, activeMove);
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                activeMove = rb.ReadBoolean();
            }
        }

        /// <summary>
        /// Body layout: one float duration.
        /// </summary>
        private class NodeFlipScaleData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeFlipScaleData ret = new NodeFlipScaleData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private float duration;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeFlipScale n = new BFNodeFlipScale(genCtx.fish)
                {
                    duration = duration
                };
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                duration = rb.ReadSingle();
            }
        }

        /// <summary>
        /// Branch node that inherits the yes/no linking from NodeSelectData, with an int32 type in
        /// its body.
        /// </summary>
        private class NodeVisibleJudgeData : NodeSelectData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeVisibleJudgeData ret = new NodeVisibleJudgeData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private int type;

            /// <summary>
            /// This Gen does not call the base Gen, so it resets count itself. Without the reset, a
            /// second generation would send the first link to nodeNo.
            /// </summary>
            public override Node Gen(GenCtx genCtx)
            {
                count = 0;

                BFNodeVisibleJudge n = new BFNodeVisibleJudge(genCtx.fish)
                {
                    type = type
                };
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                type = rb.ReadInt32();
            }
        }

        /// <summary>
        /// Body layout: int32 cycle, then float time.
        /// </summary>
        private class NodeRotateSelfData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeRotateSelfData ret = new NodeRotateSelfData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            private int cycle;
            private float time;

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeRotateSelf n = new BFNodeRotateSelf(genCtx.fish.fishItf)
                {
                    cycle = this.cycle,
                    time = this.time
                };
                return n;
            }

            public override void ReadToNode(bool isAllData, BinaryReader rb)
            {
                base.ReadToNode(isAllData, rb);
                cycle = rb.ReadInt32();
                time = rb.ReadSingle();
            }
        }

        /// <summary>
        /// Carries no data beyond the common header.
        /// </summary>
        private class NodeBFNodeAutoRotateData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeBFNodeAutoRotateData ret = new NodeBFNodeAutoRotateData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeAutoRotate n = new BFNodeAutoRotate(genCtx.fish.fishItf);
                return n;
            }
        }

        /// <summary>
        /// Carries no data beyond the common header.
        /// </summary>
        private class NodeLevelUpAniData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeLevelUpAniData ret = new NodeLevelUpAniData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeLevelUpAni n = new BFNodeLevelUpAni(genCtx.fish.fishItf);
                return n;
            }
        }

        /// <summary>
        /// Branch node with no body fields. It uses the yes/no linking of NodeSelectData.
        /// </summary>
        private class NodeChaseJudgeData : NodeSelectData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeChaseJudgeData ret = new NodeChaseJudgeData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            /// <summary>
            /// Resets count here because the base Gen is not called.
            /// </summary>
            public override Node Gen(GenCtx genCtx)
            {
                count = 0;
                BFNodeChaseJudge n = new BFNodeChaseJudge(genCtx.fish);
                return n;
            }
        }

        /// <summary>
        /// Carries no data beyond the common header.
        /// </summary>
        private class NodeChaseData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeChaseData ret = new NodeChaseData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeChase n = new BFNodeChase(genCtx.fish);
                return n;
            }
        }

        /// <summary>
        /// Carries no data beyond the common header.
        /// </summary>
        private class BFNodeFightBackData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                BFNodeFightBackData ret = new BFNodeFightBackData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeFightBack n = new BFNodeFightBack(genCtx.fish);
                return n;
            }
        }

        /// <summary>
        /// Carries no data beyond the common header.
        /// </summary>
        private class NodeKingLevelUpEffData : NodeData
        {
            public static NodeData Read(AINodeData reader, bool isAllData, BinaryReader rb)
            {
                NodeKingLevelUpEffData ret = new NodeKingLevelUpEffData();
                ret.ReadToNode(isAllData, rb);
                return ret;
            }

            public override Node Gen(GenCtx genCtx)
            {
                BFNodeKingLevelUpEff n = new BFNodeKingLevelUpEff(genCtx.fish.fishItf);
                return n;
            }
        }

        /// <summary>
        /// Reads an int16 tag followed by a payload whose layout depends on the tag. Both None and
        /// an unrecognised tag read nothing more and return null.
        /// </summary>
        private static object ReadEventParam(BinaryReader rb)
        {
            BFEventTriggerParam.Type type = (BFEventTriggerParam.Type)rb.ReadInt16();
            switch (type)
            {
                case BFEventTriggerParam.Type.None:
                    return null;
                case BFEventTriggerParam.Type.Time:
                    // Object initializers run in written order, so the stream order is float time,
                    // then bool loop.
                    return new BFEventTriggerParam_Time() {time = rb.ReadSingle(), loop = rb.ReadBoolean()};
                case BFEventTriggerParam.Type.RangeTime:
                     // Stream order: two floats, then bool loop.
                     return new BFEventTriggerParam_RangeTime() { time1 = rb.ReadSingle(),time2 = rb.ReadSingle(),loop = rb.ReadBoolean() };
                case BFEventTriggerParam.Type.MinMaxFloat:
                    return new BFEventTriggerParam_MinMaxFloat() { min = rb.ReadSingle(), max = rb.ReadSingle() };
                case BFEventTriggerParam.Type.Int:
                    return new BFEventTriggerParam_Int() { tag = rb.ReadInt32() };
                // An unknown tag consumes only the two tag bytes. Any payload after it is left in
                // the stream for the next read.
                default:
                    break;
            }
            return null;
        }


        /// <summary>
        /// Fills mNodeList from the stream. A count of 0 or less returns at once and leaves the
        /// list unchanged, so a list that was never read stays null.
        /// </summary>
        public void ReadList(bool isAllData, BinaryReader rb)
        {
            int count = rb.ReadInt32();
            if (count <= 0)
            {
                return;
            }
            List<NodeData> ndList = new List<NodeData>();

            for (int i = 0; i < count; ++i)
            {
                int nodeTypeId = rb.ReadInt32();
                // Per-node header: int32 type id, then an int64 offset. The offset is used only to
                // skip a node whose type has no reader.
                long nextNodePos = rb.ReadInt64();
                NodeReadFunc readFunc = GetReadFunc(nodeTypeId);
                if (readFunc == null)
                {
                    GameLogger.LogWarning(string.Format("Fish AI  :Read:Error: Unknown nodeTypeId {0} ", nodeTypeId));
                    // The seek is relative to the position just after the 12-byte header. An
                    // offset of 24 therefore skips a 24-byte body.
                    rb.BaseStream.Seek(nextNodePos, SeekOrigin.Current);
                    // A plain placeholder keeps list positions aligned with the stored link
                    // indices. In the link pass it reads a base link record.
                    ndList.Add(new NodeData());
                    continue;
                }
                NodeData nd = readFunc(this, isAllData, rb);
                ndList.Add(nd);
            }

            // Link records follow all bodies and are read in the same entry order. Each entry's
            // ReadLink consumes its own record.
            for (int i = 0; i < count; ++i)
            {
                NodeData nd = ndList[i];
                nd.ReadLink(isAllData, rb, ndList);
            }

            // The list is assigned before the root check, so mNodeList is already set if that
            // check throws.
            mNodeList = ndList;

            NodeRootData root = ndList[0] as NodeRootData;
            if (root == null)
            {
                throw new Exception("Fish AI NodeList First Node must be Root Node");
            }
        }

        /// <summary>
        /// Entry point for building a graph. Passing a state machine and state lets change-state
        /// nodes at this level bind to them.
        /// </summary>
        public Node GenNode(BFFishAI fish, NodeState curStMch = null, NodeState.State curState = null)
        {
            GenCtx ctx = new GenCtx() { fish = fish, curStMch = curStMch, curState = curState };
            Node rt = GenNode(ctx);
            return rt;
        }

        /// <summary>
        /// Two passes let links point forward in the list: every node must exist before any Link
        /// call runs.
        /// </summary>
        protected Node GenNode(GenCtx genCtx)
        {
            // Slot 0 stays null because the root creates no node. A link to index 0 therefore
            // attaches null.
            Node[] nodeArr = new Node[mNodeList.Count];
            for (int idx = 1; idx < mNodeList.Count; ++idx)
            {
                NodeData nd = mNodeList[idx];
                nodeArr[idx] = nd.Gen(genCtx);
            }
            for (int idx = 1; idx < mNodeList.Count; ++idx)
            {
                NodeData nd = mNodeList[idx];
                nd.Link(nodeArr[idx], nodeArr);
            }

            // Returns the node at the root's first link, for example nodeArr[4] when
            // fristNodeIndex is 4.
            NodeRootData root = mNodeList[0] as NodeRootData;
            return nodeArr[root.fristNodeIndex];
        }

    }
}
