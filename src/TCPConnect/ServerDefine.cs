using System;


namespace TCPConnect
{
    using TLV_TYPE = System.UInt32;
    using TLV_VER = System.UInt32;
    using TLV_LEN = System.UInt32;

    /// <summary>
    /// 功能实体类型,定义在商品接口表COMMID的bytFunctionalType字段,主要用于进程间路由
    /// </summary>
    public enum FunctionalEntityType
    {
        /// <summary>
        /// Client实体
        /// </summary>
        eumFuncTypeClient                 = 0,

        /// <summary>
        /// Server实体
        /// </summary>
        eumFuncTypeServer                 = 1,

        /// <summary>
        /// Room实体,区域服务器使用该值来路由功能实体
        /// </summary>
        eumFuncTypeRoom                   = 2,

        /// <summary>
        /// Table实体
        /// </summary>
        eumFuncTypeTable                  = 3,

        /// <summary>
        /// Player实体
        /// </summary>
        eumFuncTypePlayer                 = 4,

        /// <summary>
        /// GameDB实体
        /// </summary>
        eumFuncTypeGameDB                 = 5,

        /// <summary>
        /// GameDIR实体
        /// </summary>
        eumFuncTypeGameDIR                = 6,

        /// <summary>
        /// ItemDB实体
        /// </summary>
        eumFuncTypeItemDB                 = 7,

        /// <summary>
        /// QQClient实体,本相关实体用于社会化服务
        /// </summary>
        eumFuncTypeQQClient               = 8,

        /// <summary>
        /// RcsSvr
        /// </summary>
        eumFuncTypeRcsSvr                 = 9,

        /// <summary>
        /// 统计路由功能实体
        /// </summary>
        eumFuncTypeStatSvr                = 10,

        /// <summary>
        /// 用于聊天服务器到聊天传客户端的路由方式
        /// </summary>
        eumFuncTypeChatClient             = 11,

        /// <summary>
        /// 用于聊天服务器到聊天传服务器的路由方式
        /// </summary>
        eumFuncTypeChatServer             = 12,

        /// <summary>
        /// 用于公会单元服到公会管理服的路由方式 
        /// </summary>
        eumFuncTypeGUILDUnit              = 22,

        /// <summary>
        /// 用于选择公会管理服务器
        /// </summary>
        eumFuncTypeGUILD = 23,

        /// <summary>
        /// 用于选择照片下载服务器
        /// </summary>
        eumFuncTypeDownloadPhotoSvr		  = 36,		

        /// <summary>
        /// 用于选择照片上传服务器
        /// </summary>
        eumFuncTypeUploadPhotoSvr		  = 37,

        /// <summary>
        /// 用于选择社会化网络中的在线服务器
        /// </summary>
        eumFuncTypeOnlineServer			  = 46,

        /// <summary>
        /// 用于选择社会化网络中的社会化服务器
        /// </summary>
        eumFuncTypeSNSServer			  = 47,

        /// <summary>
        /// 用于快速对战服务器
        /// </summary>
        eumFuncTypeQuickGameSvr			  = 61,

        eumFuncTypeUnlockSvr			  = 63,		//世界跨服解锁服务器
        eumFuncTypeMissionSvr			  = 73,
        eumFuncTypeSlightSvr			  = 99,

        eumFuncTypeAppDirSvr			  = 104,	//directoryserver

        eumFuncTypePostSvr				  = 110,	//信件服务器

        eumFuncTypeSmartFetchSvr		  = 118,	//聪明魔法匹配服务器


        eumFuncTypeEagleSvr				  = 147,	//飞鹰服务器

        eumFuncTypeSecuritySvr			  = 153,	//安全服服务器

        eumFuncTypeRelationSvr			  = 154,	//跨平台服务器

        eumFuncTypeHttpOutSvr             = 155,	//http推送服务器

        eumFuncTypeDBAssistSvr            = 159,    //数据库辅助服务器
        
        eumFuncTypeLogicServiceSvr        = 160,    //通用的逻辑处理服务器（现用于推荐系统）
        eumFuncTypeDateSvr                = 161,    //约会服
        eumFuncTypeFightSvr				  = 162,	//战斗对战服务器

        eumFuncTypeOlympicSvr			            = 166,
    }

    /// <summary>
    /// 消息类型
    /// </summary>
    public enum SvrMsgType
    {
        /// <summary>
        /// 请求消息
        /// </summary>
        eumSvrMsgTypeRequest = 0,

        /// <summary>
        /// 响应消息
        /// </summary>
        eumSvrMsgTypeResponse = 1,

        /// <summary>
        /// 推送消息
        /// </summary>
        eumSvrMsgTypeNotify = 2,

        /// <summary>
        /// 连接ACK消息
        /// </summary>
        eumSvrMsgTypeAck = 3,

        /// <summary>
        /// 内部消息
        /// </summary>
        eumSvrMsgTypeInternal = 4,
    }

    enum TCPPacketType
    {
        /// <summary>
        /// 通讯包加密类型:算术加密,每次变换Tlv的Value域的加密值
        /// </summary>
        TCP_PACKET_ENCRYPT_ARITHMETIC_1 = 1,
        TCP_PACKET_COMPRESS = 12,
        TCP_PACKET_SET_SESSION_ID = 16
    };

    public enum NetWorkType
    {
        enumNetWorkType_None = 0, 
        enumNetWorkType_Wifi = 1,
        enumNetWorkType_2G = 2,
        enumNetWorkType_3G = 3,
        enumNetWorkType_4G = 4

}

    public enum EnCodeResult
    {
        /// <summary>
        /// 没有报错
        /// </summary>
        EN_CODE_RESULT_OK = 0,

		/* 以下为客服端请求错误或与客户 端相关的错误*/
		/// <summary>
		/// 客户端请求过多被拒绝
		/// </summary>
		EN_CODE_CLIENT_REQUEST_LIMIT = 3390001,
		/// <summary>
		/// 无效的uin(玩家ID)
		/// </summary>
		EN_CODE_CLIENT_INVALID_UIN = 3390002,
		/// <summary>
		/// 玩家未找到
		/// </summary>
		EN_CODE_CLIENT_NOT_FOUND_PLAYER = 3390003,
		/// <summary>
		/// 房间未找到
		/// </summary>
		EN_CODE_CLIENT_NOT_FOUND_ROUND = 3390004,	
		/// <summary>
		/// 无效的玩法
		/// </summary>
		EN_CODE_CLIENT_INVALID_PLAYER_MODE = 3390005,	
		/// <summary>
		/// 非法的加入房间请求,玩家状态与请求的模式不匹配
		/// </summary>
		EN_CODE_CLIENT_JOIN_ROUND_INVALID_PLAY_MODE = 3390006,	
		/// <summary>
		/// 加入房间时角色错误
		/// </summary>
		EN_CODE_CLIENT_JOIN_ROUND_ROLE = 3390007,	
		/// <summary>
		/// 加入房间时relay服务器为空
		/// </summary>
		EN_CODE_CLIENT_JOIN_RELAY_EMPTY = 3390008,	
		/// <summary>
		/// 结束房间的状态错误
		/// </summary>
		EN_CODE_CLIENT_FINISH_ROUND_STATUS = 3390009,	
		/// <summary>
		/// 结束房间的id错误
		/// </summary>
		EN_CODE_CLIENT_FINISH_ROUND_ID = 3390010,
		/// <summary>
		/// 结束房间的玩家不是组队的
		/// </summary>
		EN_CODE_CLIENT_FINISH_ROUND_PLAYER = 3390011,
		/// <summary>
		/// 结束房间的玩家数不足
		/// </summary>
		EN_CODE_CLIENT_FINISH_ROUND_PLAYER_NUM = 3390012,
		/// <summary>
		/// 棋盘同步的房间idj错误
		/// </summary>
		EN_CODE_CLIENT_BOARD_ROUND_ID = 3390013,
		/// <summary>
		/// 棋盘同步时房间的状态不是比赛中
		/// </summary>
		EN_CODE_CLIENT_BOARD_PLAYING = 3390014,
		/// <summary>
		/// 棋盘同步时发现房间已经结束,正在等待收集回的状态
		/// </summary>
		EN_CODE_CLIENT_BOARD_WAIT_COLLECT_ROUND = 3390015,
		/// <summary>
		/// 登陆时session长度太短
		/// </summary>
		EN_CODE_CLIENT_LOGIN_SESSION_LEN = 3390016,
		/// <summary>
		/// 登陆时已经登陆了
		/// </summary>
		EN_CODE_CLIENT_LOGIN_REPEAT = 3390017,
		/// <summary>
		/// 登陆时释放player失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_RELEASE_PLAYER = 3390018,
		/// <summary>
		/// 登陆时拉玩家数据时不存在本地玩家
		/// </summary>
		EN_CODE_CLIENT_LOGIN_FETCH_CUBE_PLAYER_NULL = 3390019,
		/// <summary>
		/// 登陆时拉玩家数据时服务器不一致
		/// </summary>
		EN_CODE_CLIENT_LOGIN_FETCH_CUBE_ID = 3390020,
		/// <summary>
		/// 登陆时拉玩家数据,向server发请求失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_FETCH_CUBE_REQ = 3390021,
		/// <summary>
		/// 登陆时拉玩家数据,收到 server的回应,虽然成功,可能ack结果失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_FETCH_CUBE_RSP = 3390022,
		/// <summary>
		/// 登陆时拉玩家数据,回应成功,但是记录没有,error
		/// </summary>
		EN_CODE_CLIENT_LOGIN_FETCH_CUBE_RECORD = 3390023,
		/// <summary>
		/// 登陆时拉玩家数据,本地post digital game player失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_PLAYER_IS_NULL = 3390024,
		/// <summary>
		/// 登陆时发生锁严重错误,登陆没有被锁，也没有发请求锁玩家
		/// </summary>
		EN_CODE_CLIENT_LOGIN_LOCKTYPE = 3390025,
		/// <summary>
		/// 登陆时发生锁严重错误,请求锁玩家时被保持类型的锁锁住了
		/// </summary>
		EN_CODE_CLIENT_LOGIN_LOCK_PLAYER_BY_OTHER = 3390026,
		/// <summary>
		/// 登陆时发生锁严重错误,玩家登陆,查询锁失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_LOCK_PLAYER_REQ = 3390027,
		/// <summary>
		/// 登陆时发生锁严重错误,玩家登陆,查询锁失败，收到了回应，但是结果失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_LOCK_PLAYER_RSP = 3390028,
		/// <summary>
		/// 登陆时发生锁严重错误,玩家登陆,查询锁,解锁失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_UNLOCK_PLAYER_REQ = 3390029,
		/// <summary>
		/// 登陆时发生锁严重错误,玩家登陆,查询锁,解锁失败，收到了回应，但是结果失败
		/// </summary>
		EN_CODE_CLIENT_LOGIN_UNLOCK_PLAYER_RSP = 3390030,

		/* 以下为服务器与服务器之间的错误 */
		/// <summary>
		/// 创建玩家失败
		/// </summary>
		EN_CODE_SVR_CREATE_PLAYER_FAILED = 3390101,
		/// <summary>
		/// 房间内玩家数达到上限
		/// </summary>
		EN_CODE_SVR_ROUND_PLAYER_FULL = 3390102,
		/// <summary>
		/// 玩家所在的匹配队列已经满
		/// </summary>
		EN_CODE_SVR_ARRANGE_LIST_FULL = 3390103,
		/// <summary>
		/// 玩家所属的匹配队列数据项不存在
		/// </summary>
		EN_CODE_SVR_ARRANGE_OBJ_NULL = 3390104,
		/// <summary>
		/// 当前的房间数达到上限
		/// </summary>
		EN_CODE_SVR_ROUND_OBJ_FULL = 3390105,
		/// <summary>
		/// 当前需要存储的房间已经存在
		/// </summary>
		EN_CODE_SVR_ROUND_OBJ_REPEAT = 3390106,
		/// <summary>
		/// 找不到房间玩法的配置
		/// </summary>
		EN_CODE_SVR_NOT_FOUND_PLAYMODE_CFG = 3390107,
		/// <summary>
		/// 中继服务器的状态错误
		/// </summary>
		EN_CODE_SVR_INVALID_RELAY_STATUS = 3390108,
		/// <summary>
		/// 中继服务器上不存在空闲的房间
		/// </summary>
		EN_CODE_SVR_RELAY_NO_FREE_ROUND = 3390109,
		/// <summary>
		/// 中继服已经没有新房间
		/// </summary>
		EN_CODE_SVR_NO_NEW_ROUND_ON_RELAY = 3390110,
		/// <summary>
		/// 中继服回应的消息为空
		/// </summary>
		EN_CODE_SVR_RELAY_RSP_ROUND_MSG_NULL = 3390111,
		/// <summary>
		/// 中继服回应的begin的数据项为空
		/// </summary>
		EN_CODE_SVR_RELAY_RSP_ROUND_BEGIN_OBJ_NULL = 3390112,
		/// <summary>
		/// 没有中继服务器可用
		/// </summary>
		EN_CODE_SVR_NO_RELAY = 3390113,
		/// <summary>
		/// 玩家要参加的对战已经结束,但玩家不在循环匹配的状态
		/// </summary>
		EN_CODE_SVR_ARRANGE_BUT_REARRANGE_WAIT = 3390114,
		/// <summary>
		/// 中继服回应创建超时
		/// </summary>
		EN_CODE_SVR_RELAY_ADD_ROUND_TIMEOUT = 3390115,
		/// <summary>
		/// 中继服创建房间回应错误
		/// </summary>
		EN_CODE_SVR_RELAY_ADD_ROUND_RSP_FAILED = 3390116,
		/// <summary>
		/// 玩家同步时,发现玩家掉线
		/// </summary>
		EN_CODE_SVR_PLAYER_OFFLINE = 3390117,
		/// <summary>
		/// 玩家配对时发现房间状态是等待开始
		/// </summary>
		EN_CODE_SVR_WAIT_START = 3390118,
		/// <summary>
		/// 玩家配对时发现,房间将要结束
		/// </summary>
		EN_CODE_SVR_WILL_STOP = 3390119,
		/// <summary>
		/// 发送玩家数据update的请求失败
		/// </summary>
		EN_CODE_SVR_UPDATE_PLAYER_DATA_GAMEINFO_REQ = 3390120,
		/// <summary>
		/// 收到了玩家数据update的回调,但是结果失败
		/// </summary>
		EN_CODE_SVR_UPDATE_PLAYER_DATA_GAMEINFO_RSP = 3390121,
		/// <summary>
		/// recovery的房间,玩家数为0,昨天做过检查
		/// </summary>
		EN_CODE_SVR_RECOVERY_CHECK_ROUND_PLAYER_NUM = 3390122,
		/// <summary>
		/// recovery时玩法的时间非法(这是创建房间时的时间
		/// </summary>
		EN_CODE_SVR_RECOVERY_ROUND_BEGIN_TIME_INVALID = 3390123,
		/// <summary>
		/// recovery时玩法的时间非法(这是结束房间时的时间
		/// </summary>
		EN_CODE_SVR_RECOVERY_ROUND_END_TIME_INVALID = 3390124,
		/// <summary>
		/// 正在退出房间,但是房间内的玩家数已经为0,可能是themeddb和server不一致,在退出房间之前,预先强制玩家退出
		/// </summary>
		EN_CODE_SVR_ROUND_ZERO = 3390125,
		/// <summary>
		/// 房间初始化(可能是DBthemed或server中的玩家退出房间时)数据设置错误
		/// </summary>
		EN_CODE_SVR_ROUND_MAKE_PARA = 3390126,
		/// <summary>
		/// 房间因为与中继状态不一致被themed解散
		/// </summary>
		EN_CODE_SVR_ROUND_DISMISS_BY_RELAY_RESTART = 3390127,
		/// <summary>
		/// 玩家对应的房间不存在,(登陆服上的匹配器的恢复超时了,这个错误取上次保存的round的id)
		/// </summary>
		EN_CODE_SVR_ROUND_DISMISS_TIMEOUT = 3390128,
		/// <summary>
		/// 棋盘同步时,找不到房间
		/// </summary>
		EN_CODE_SVR_BOARD_INVALID_ROUND = 3390129,
		/// <summary>
		/// 玩家正在退出匹配队列时,玩家没有找到
		/// </summary>
		EN_CODE_SVR_PLAYER_ARRANGE_LOGOUT = 3390130,
		/// <summary>
		/// 房间的结果错误
		/// </summary>
		EN_CODE_SVR_ROUND_RESULT_UNKNOWN = 3390131,
		/// <summary>
		/// 匹配房间时,但是房间的结束时间已经超时了,在匹配之前检查
		/// </summary>
		EN_CODE_SVR_RECOVERY_ROUND_END_TIME_TIMEOUT = 3390132,
		/// <summary>
		/// 正在匹配房间时,但是房间数据项并没有准备好,通知房间解散,但是因为在前端已经选择取消了,这个错误不再好用,重新匹配是进入限制当前阶段				
		/// </summary>
		EN_CODE_SVR_REMOVE_ROUND_SELECT_FIRST = 3390133,
		/// <summary>
		/// 玩夫退出不是购买匹配券,2天之内不允许再次匹配
		/// </summary>
		EN_CODE_SVR_RELOGIN_ARRANGE_TIME_LIMIT = 3390134,
		/// <summary>
		/// 在回复程序通知房间解散时出现,不过对于客服端体验来说,应该和SELECT_FIRST一样的情况
		/// </summary>
		EN_CODE_SVR_REMOVE_ROUND_CARETE_FAILED = 3390135,
		/// <summary>
		/// 没有找到匹配的服务器
		/// </summary>
		EN_CODE_SVR_NO_RELAY_MATCH = 3390136,
		/// <summary>
		/// 全局超限制
		/// </summary>
		EN_CODE_SVR_ARRANGE_LIMIT = 3390137,
		/// <summary>
		/// 棋盘同步时,发现房间已经进入匹配状态了,说明房间曾经掉线
		/// </summary>
		EN_CODE_SVR_BOARD_ROUND_PLAYING = 3390138,
		/// <summary>
		/// 回复时,重新进入匹配队列,超限制
		/// </summary>
		EN_CODE_SVR_RELOGIN_ARRANGE_LIST_FULL = 3390139,
		/// <summary>
		/// 回复时,重新进入匹配队列
		/// </summary>
		EN_CODE_SVR_RELOGIN_ARRANGE_ROUND_STATUS = 3390140,
    }

    /// <summary>
    /// 网路处理结果
    /// </summary>
    public enum ProtocalResult
    {
        Protocal_Succeed,		// 成功
        Protocal_Fail,			// 失败
        Protocal_TimeOut,		// 超时
    }
}
