using UnityEngine;

namespace RenvoDex
{
    /// <summary>
    /// The reason strings arrive in the callback's "reason" field.
    /// </summary>
    public static class DRATADEXHubError
    {
        public static string HUB_ERR_REASON_INTERNAL_STATE_ERROR = "Hub Internal State Error";
	    public static string HUB_ERR_REASON_SERVER_ERROR = "Hub Server Error";
	    public static string HUB_ERR_REASON_MODULE_ERROR = "Hub Module Error";
	    public static string HUB_ERR_REASON_INVALID_OPERATION = "Hub Invalid Operation Error";
	    public static string HUB_ERR_REASON_INVALID_INPUT_PARAM = "Hub Invalid Input Param Error";
	    public static string HUB_ERR_REASON_EVENT_ERROR = "Hub Event Error";
	    public static string HUB_ERR_REASON_JSON_EXCEPTION = "HUB JSON Exception Error";

        /// <summary>
        /// The values start at -1 and count up from 0 in declaration order. Inserting an entry
        /// shifts every code after it, and those codes must match the native side.
        /// </summary>
        public enum MessageId
        {
            HUB_ERR_MSG_ID_UNDEFINED = -1,				///< 메세지 없음
            HUB_ERR_MSG_ID_NOT_INITIALIZE,				///< Hub API가 초기화 되지 않았습니다.
            HUB_ERR_MSG_ID_NO_SESSION_DATA,				///< 세션 데이터가 없습니다.
            HUB_ERR_MSG_ID_NO_LOGIN_USER,				///< 로그인한 유저가 없습니다.
            HUB_ERR_MSG_ID_NOT_FOUND_PLAYER_INFO,		///< 플레이어 정보를 찾을 수 없습니다.
            HUB_ERR_MSG_ID_INVALID_FRIEND_LIST,		    ///< 친구 목록 요청 파라미터가 유효하지 않습니다.
            HUB_ERR_MSG_ID_ALREADY_REQUESTED,			///< 이미 요청이 진행중입니다.
            HUB_ERR_MSG_ID_ALREADY_LOGINED,			    ///< 이미 로그인 해 있습니다.
            HUB_ERR_MSG_ID_SEMAPHORE_EXCEPTION,			///< 세마포 예외가 발생했습니다.
            HUB_ERR_MSG_ID_NOT_FOR_GUEST,				///< 게스트에게 적용되지 않은 메서드 입니다.
            HUB_ERR_MSG_ID_NO_DATA,					    ///< 데이터가 없습니다.
            HUB_ERR_MSG_ID_NOT_SUPPORT,				    ///< 지원되지 않았습니다.
            HUB_ERR_MSG_ID_INVALID_OFFSET,				///< 옵셋이 유효하지 않습니다.
            HUB_ERR_MSG_ID_ZERO_COUNT,					///< 요청 개수가 0입니다.
            HUB_ERR_MSG_ID_EVENT_JOIN_AS_GUEST,			///< 게스트로 가입하여 진행할 수 없는 메서드입니다.

            /// <summary>
            /// This is a count marker, not an error code.
            /// </summary>
            HUB_ERR_MSG_ID_END
        }
    }
}
