/*
 * Turns local input events into compact variable-length integer commands sent to the relay, and
 * turns relayed frame payloads back into Command objects that are stored in FrameManager. Setup
 * subscribes the input handlers. Each handler rewinds writeBuf over the shared bufferedBytes,
 * writes a CommandID followed by that command's fields, and sends only the bytes used.
 * ProcessPacket walks a payload of (player id, body length, body) records, decodes each body by
 * its CommandID into a FrameAction, and gives the finished Frame to ProcessFrame. The same
 * bufferedBytes array is the scratch space for encoding outgoing commands and for copying each
 * incoming body.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using tsf4g_tdr_csharp;
using UnityEngine;

namespace Lockstep
{
    public class CommandManager : LockstepComponent
    {
        public bool LocalRotation;

        /// <summary>
        /// Scratch storage reused by every outgoing command and by each incoming command body in
        /// ProcessPacket, so its contents are only valid until the next encode or decode.
        /// </summary>
        byte[] bufferedBytes = new byte[1024];
        /// <summary>
        /// headReadBuf walks the whole frame payload record by record, while bodyReadBuf reads the
        /// fields of one record's body copied into bufferedBytes.
        /// </summary>
        TdrReadBuf headReadBuf = new TdrReadBuf();
        TdrReadBuf bodyReadBuf = new TdrReadBuf();
        TdrWriteBuf writeBuf = new TdrWriteBuf();

        public CommandManager()
        {
        }

        public void Setup()
        {
            // Each registration routes one global event id to its handler, and the handler then
            // encodes and sends a command.
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)LSGlobalEvent.JoinGameCommond, OnJoinGame);
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameEvent.InputTouchMove, OnTouchMove);
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameEvent.InputTouchEnd, OnTouchEnd);
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameEvent.InputAttackClicked, OnAttackInputClicked);
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameEvent.InputSkillClicked, OnSkillInputClicked);
            EventDispatcher<GameGlobalEventManager>.Instance.AddEventListener((int)GameEvent.SelectSkill, OnSelectSkill);
        }

        public void Initialize()
        {
        }

        public void LateInitialize()
        {
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// The write order is UserEnter, hero id, player id, UIN, nickname byte length, then the
        /// nickname bytes. This is the same order the UserEnter case of ProcessPacket reads back.
        /// </summary>
        void OnJoinGame(IEvent evt)
        {
            writeBuf.set(ref bufferedBytes, bufferedBytes.Length);
            writeBuf.writeVarInt32((int)CommandID.UserEnter);
            writeBuf.writeVarInt32(GameStateCenter.Instance.iCurrentHeroID);
            writeBuf.writeVarInt32(GameStateCenter.Instance.iPlayerID);
            // The UIN is cast to int so it can go through writeVarInt32, and ProcessPacket casts
            // it back to uint, so the bit pattern round-trips.
            writeBuf.writeVarInt32((int)GameStateCenter.Instance.uiMyUIN);

            UTF8Encoding encoding = new UTF8Encoding();
            // The length is the UTF-8 byte count rather than the character count, so the decoder
            // reads exactly the bytes written. A three-letter ASCII name gives 3, and each
            // multi-byte character adds more than one.
            int stringLen = encoding.GetByteCount(GameStateCenter.Instance.nickName);
            writeBuf.writeVarInt32(stringLen);
            byte[] bytes = encoding.GetBytes(GameStateCenter.Instance.nickName);
            writeBuf.writeBytes(ref bytes, stringLen);  
            // Unlike the other handlers, which use RelaySvr, this one sends through
            // FrameDataWrapper.
            FrameDataWrapper.SendFrameMsg(writeBuf.getBeginPtr(), writeBuf.getUsedSize(), CommandType.E_LS_CMDID_PLAYER_LOGIN);
        }

        /// <summary>
        /// Input is ignored until the game has started and a local agent exists that can move. A
        /// zero-length axis is dropped, so a held but centred stick sends nothing, and stopping is
        /// sent separately by OnTouchEnd.
        /// </summary>
        void OnTouchMove(IEvent evt)
        {


            LockstepManager lsMgr = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
            AgentManager agentMgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            LSAgent LocalAgent = agentMgr.GetLocalAgent();

            if (!lsMgr.GameStarted || LocalAgent == null)
            {
                return;
            }

            if (!LocalAgent.IsAbleToMove)
                return;

            // The event payload must be a boxed Vector2, because any other type throws on this
            // unboxing cast.
            Vector2 vectorAxis = (Vector2)evt.data;

            if (Mathf.Approximately(vectorAxis.magnitude, 0))
            {
                return;
            }

            // Each float component is converted to fixed point by FixedMath.Create and then
            // truncated to int, so the direction travels as integers that every client decodes to
            // the same value.
            Vector2D vectorFrame = new Vector2D();
            vectorFrame.x = (int)FixedMath.Create(vectorAxis.x);
            vectorFrame.y = (int)FixedMath.Create(vectorAxis.y);

            // set rewinds the writer to the start of bufferedBytes, so this command overwrites
            // whatever was encoded before and getUsedSize counts only its bytes.
            writeBuf.set(ref bufferedBytes, bufferedBytes.Length);
            writeBuf.writeVarInt32((int)CommandID.Move);
            writeBuf.writeVarInt32(vectorFrame.x);
            writeBuf.writeVarInt32(vectorFrame.y);
            RelaySvr.SendFrameMsg(writeBuf.getBeginPtr(), writeBuf.getUsedSize(), CommandType.E_LS_CMDID_PLAYER_MOVE);
        }

        /// <summary>
        /// Waits until the end of the current Unity frame and then sets the agent's rotational
        /// transform to face Forward, so the rotation is applied after that frame's other updates.
        /// </summary>
        protected IEnumerator DelayRotation(LSAgent LocalAgent, Vector2d Forward)
        {
            yield return new WaitForEndOfFrame();

            LocalAgent.Body.RotationalTransform.rotation = Quaternion.Euler(Quaternion.LookRotation(Forward.ToVector3(0)).eulerAngles);
        }

        /// <summary>
        /// The direction comes from the joystick's current axis, not from the event data. Unlike a
        /// move, a zero axis is still sent, and IsAbleToMove is not checked.
        /// </summary>
        void OnAttackInputClicked(IEvent evt)
        {

            LockstepManager lsMgr = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
            AgentManager agentMgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            if (!lsMgr.GameStarted || agentMgr.GetLocalAgent() == null)
            {
                return;
            }

            Vector2 vectorAxis = JoyStick.Instance.TouchedAxis;

            Vector2D vectorFrame = new Vector2D();
            vectorFrame.x = (int)FixedMath.Create(vectorAxis.x);
            vectorFrame.y = (int)FixedMath.Create(vectorAxis.y);

            writeBuf.set(ref bufferedBytes, bufferedBytes.Length);
            writeBuf.writeVarInt32((int)CommandID.Attack);
            writeBuf.writeVarInt32(vectorFrame.x);
            writeBuf.writeVarInt32(vectorFrame.y);
            RelaySvr.SendFrameMsg(writeBuf.getBeginPtr(), writeBuf.getUsedSize(), CommandType.E_LS_CMDID_PLAYER_ATTACK);
        }

        /// <summary>
        /// A Casting command carries only its id. ProcessPacket's Casting case reads nothing
        /// further.
        /// </summary>
        void OnSkillInputClicked(IEvent evt)
        {
            LockstepManager lsMgr = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
            AgentManager agentMgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            if (!lsMgr.GameStarted || agentMgr.GetLocalAgent() == null)
            {
                return;
            }

            writeBuf.set(ref bufferedBytes, bufferedBytes.Length);
            writeBuf.writeVarInt32((int)CommandID.Casting);
            RelaySvr.SendFrameMsg(writeBuf.getBeginPtr(), writeBuf.getUsedSize(), CommandType.E_LS_CMDID_PLAYER_CASTING);
        }

        /// <summary>
        /// Sends a Move command with direction (0, 0), a value OnTouchMove never produces because
        /// it drops zero-length input.
        /// </summary>
        void OnTouchEnd(IEvent evt)
        {
            LockstepManager lsMgr = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
            AgentManager agentMgr = ManagerContext.GetManager(Managers.AgentManager) as AgentManager;
            LSAgent LocalAgent = agentMgr.GetLocalAgent();

            if (!lsMgr.GameStarted || LocalAgent == null)
            {
                return;
            }

            if (!LocalAgent.IsAbleToMove)
                return;

            writeBuf.set(ref bufferedBytes, bufferedBytes.Length);
            writeBuf.writeVarInt32((int)CommandID.Move);
            writeBuf.writeVarInt32(0);
            writeBuf.writeVarInt32(0);
            RelaySvr.SendFrameMsg(writeBuf.getBeginPtr(), writeBuf.getUsedSize(), CommandType.E_LS_CMDID_PLAYER_MOVE);
        }

        /// <summary>
        /// Unlike the other handlers, this one does not check GameStarted or the local agent. If
        /// evt.data is not a SkillChangeInfo, the as-cast yields null and reading info.ID throws.
        /// </summary>
        public void OnSelectSkill(IEvent evt)
        {
            SkillChangeInfo info = evt.data as SkillChangeInfo;
            writeBuf.set(ref bufferedBytes, bufferedBytes.Length);
            writeBuf.writeVarInt32((int)CommandID.SelectSkill);
            writeBuf.writeVarInt32(info.ID);
            writeBuf.writeVarInt32(info.Level);
            RelaySvr.SendFrameMsg(writeBuf.getBeginPtr(), writeBuf.getUsedSize(), CommandType.E_LS_CMDID_PLAYER_SELECT_SKILL);
        }

        /// <summary>
        /// </summary>
        /// <param name="frameCount"></param>
        /// <param name="frameData"></param>
        /// <param name="dataLen"></param>
        public void ProcessPacket(int frameCount, byte[] frameData, int dataLen)
        {
            // A Frame is created even when dataLen is 0. An empty frame is therefore still
            // registered for frameCount, which lets FrameManager's NextFrame move past a frame
            // with no input.
            Frame frame = new Frame();
            if (dataLen > 0)
            {
                headReadBuf.set(ref frameData, dataLen);
                int playId = 0;
                int commandLen = 0;
                // Each record is playerId, commandLen, then commandLen body bytes, and the loop
                // repeats while payload bytes remain. A read error on any header field breaks out,
                // keeping the actions decoded so far, and the frame is still passed to
                // ProcessFrame.
                do
                {
                    TdrError.ErrorType ret = TdrError.ErrorType.TDR_NO_ERROR;
                    ret = headReadBuf.readVarInt32(ref playId);
                    if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("read playId error");
                        break;
                    }
                    ret = headReadBuf.readVarInt32(ref commandLen);
                    if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("read comandLen error");
                        break;
                    }

                    // The body is copied into bufferedBytes, and bodyReadBuf is then limited to
                    // exactly commandLen bytes so its reads cannot run into the next record.
                    ret = headReadBuf.readBytes(ref bufferedBytes, commandLen);

                    if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("read command data error");
                        break;
                    }




                    Command command = new Command();
                    bodyReadBuf.set(ref bufferedBytes, commandLen);

                    int comId = 0;
                    // Body reads are not checked for errors. A field the body does not contain
                    // keeps its initial 0.
                    bodyReadBuf.readVarInt32(ref comId);
                    command.comId = (CommandID)comId;
                    switch (command.comId)
                    {
                        case CommandID.UserEnter:

                            int heroId = 0;
                            int nickNameLen = 0;
                            int iUin = 0;
                            int iPlayerId = 0;
                            bodyReadBuf.readVarInt32(ref heroId);
                            bodyReadBuf.readVarInt32(ref iPlayerId);
                            bodyReadBuf.readVarInt32(ref iUin);
                            bodyReadBuf.readVarInt32(ref nickNameLen);
                            // A negative length, or one larger than the bytes left in the body, is
                            // clamped to 0, which decodes to an empty nickname instead of
                            // over-reading.
                            if (nickNameLen < 0 || nickNameLen > bodyReadBuf.getLeftSize())
                            {
                                Log.Debug("read nickNameLen error");
                                nickNameLen = 0;
                            }

                            string tmpNickName;

                            byte[] stringData = new byte[nickNameLen];
                            bodyReadBuf.readBytes(ref stringData, nickNameLen);
                            tmpNickName = UTF8Encoding.UTF8.GetString(stringData);

                            command.joinGameCom = new JoinGameCommond();
                            command.joinGameCom.heroId = heroId;
                            command.joinGameCom.playerId = iPlayerId;
                            command.joinGameCom.nickName = tmpNickName;
                            // Casting back to uint restores the UIN that OnJoinGame wrote as an
                            // int.
                            command.joinGameCom.playerUIN = (uint)iUin;
                            break;
                        case CommandID.Move:

                            int x = 0;
                            int y = 0;
                            bodyReadBuf.readVarInt32(ref x);
                            bodyReadBuf.readVarInt32(ref y);

                            command.moveCom = new MoveCommand();
                            command.moveCom.Direction = new Vector2D();
                            command.moveCom.Direction.x = x;
                            command.moveCom.Direction.y = y;
                            break;
                        case CommandID.Attack:

                            int dirX = 0;
                            int dirY = 0;
                            bodyReadBuf.readVarInt32(ref dirX);
                            bodyReadBuf.readVarInt32(ref dirY);

                            command.attackCom = new AttackCommand();
                            command.attackCom.Direction = new Vector2D();
                            command.attackCom.Direction.x = dirX;
                            command.attackCom.Direction.y = dirY;
                            break;
                        case CommandID.SelectSkill:
                            int id = 0;
                            int level = 0;
                            bodyReadBuf.readVarInt32(ref id);
                            bodyReadBuf.readVarInt32(ref level);

                            command.SelectSkillCom = new SelectSkillCommand();
                            command.SelectSkillCom.id = id;
                            command.SelectSkillCom.level = level;
                            break;
                        case CommandID.Casting:
                            command.useSkillCom = new UseSkillCommand();
                            break;
                        // An unknown id still yields a FrameAction whose Command has only comId
                        // set. LockstepManager.Execute then runs it only if some executor reports
                        // that id.
                        default:
                            break;
                    }

                    // playId attaches the acting player to the decoded command, so executors know
                    // whose input it is.
                    FrameAction action = new FrameAction();
                    action.playerId = playId;
                    action.com = command;
                    frame.AddAction(action);

                } while (headReadBuf.getLeftSize() > 0);
            }

            ProcessFrame(frameCount, frame);
        }

        public void ProcessFrame(int frameCount, Frame frame)
        {

            FrameManager fManager = ManagerContext.GetManager(Managers.FrameManager) as FrameManager;
            // Only the first frame received for a given number is kept, and later duplicates are
            // dropped.
            if (!fManager.HasFrame(frameCount))
            {
                fManager.AddFrame(frameCount, frame);
            }
        }

    }
}
