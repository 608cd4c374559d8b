/*
 * Persistent singleton that fetches the message list and then the request list from the server,
 * keeping each as a list plus a running count of new entries. SearchMsgItems sets searching, sends
 * the request and starts a coroutine that waits for the reply, rebuilds the message list and
 * counts unread messages, then chains SearchRequestItems. That second coroutine rebuilds the
 * request list, adds each request to the count, and only then clears searching and sets searched.
 * Callers poll these two flags and read copies through SearchResult and SearchResultRequest.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MsgManager : MonoBehaviour
{
    public class message_box
    {
        public long msgid;
        public int date;
        public int snid;
        public string snname;
        public int iid;
        public int rcv;
        public int read;
        public string msg;
        public int type;
        public bool reading;

        public message_box(long _msgid, int _date,
            int _snid, string _snname, int _iid,
            int _rcv, int _read, string _msg, int _type)
        {
            msgid = _msgid;
            date = _date;
            snid = _snid;
            snname = _snname;
            iid = _iid;
            rcv = _rcv;
            read = _read;
            msg = _msg;
            type = _type;
            reading = false;
        }
    }

    public class request_box
    {
        public long reqid;
        public int fid;
        public string name;
        public int iid;
        public int st;

        public request_box(long _reqid, int _fid,
            string _name, int _iid, int _st)
        {
            reqid = _reqid;
            fid = _fid;
            name = _name;
            iid = _iid;
            st = _st;
        }
    }

    static MsgManager s_Instance = null;
    public static MsgManager instance
    {
        get { return s_Instance; }
    }


    void Awake()
    {

        // Lists are created before the instance is published, so nothing reached through instance
        // sees them null.
        search_result = new List<message_box>();
        search_result_request = new List<request_box>();
        s_Instance = this;
        DontDestroyOnLoad(this);
    }



    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    public bool searching = false;
    public bool searched = false;

    List<message_box> search_result;
    List<request_box> search_result_request;

    public message_box[] SearchResult
    {
        get { return search_result.ToArray(); }
    }
    public request_box[] SearchResultRequest
    {
        get { return search_result_request.ToArray(); }
    }


    public ServerReply SearchMsgItems()
    {
        Debug.Log("Searching MsgItem");

        // 검색 중을 표시 -->
        searching = true;
        searched = false;

        // Cleared before sending, so a reply without a message list leaves the count at 0 before
        // requests are added.
        CountNewMessage = 0;

        ServerReply reply = RequestInterface.Req_MsgList2(0, 20);
        StartCoroutine("SearchMsgItems_", reply);

        return reply;
    }

    IEnumerator SearchMsgItems_(ServerReply reply)
    {
        // Result 초기화 
        search_result.Clear();

        // Checks once per frame until the reply's packetBundle is filled; there is no timeout.
        while (reply.packetBundle == null)
        {
            yield return 0;
        }

        PacketBundle pbundle = reply.packetBundle;

        if (pbundle.msglist != null)
        {
            CountNewMessage = 0;
            foreach (PacketBundle.msgs_ msg in reply.packetBundle.msglist.msgs)
            {
                Debug.Log("Searched MsgItem  Id: " + msg.msgid + "Name =  " + msg.snname + " rcv = " + msg.rcv);

                message_box aMsg = new message_box(msg.MSGID,
                                                   msg.date,
                                                   msg.snid,
                                                   msg.snname,
                                                   msg.iid,
                                                   msg.rcv,
                                                   msg.read,
                                                   msg.msg,
                                                   msg.type
                                             );

                search_result.Add(aMsg);

                // Only unread messages count; for example, 5 messages with 2 unread give 2 here
                // before requests are added.
                if (aMsg.read == 0)
                    CountNewMessage += 1;


            }
            IsNewMsgItems();
        }

        // Runs whether or not msglist was present, so searched is set only after both lists have
        // been fetched.
        SearchRequestItems();
        yield break;

    }

    public ServerReply SearchRequestItems()
    {
        ServerReply reply = RequestInterface.Req_RequestList(0, 20);
        StartCoroutine("SearchReqItems_", reply);
        return reply;
    }

    IEnumerator SearchReqItems_(ServerReply reply)
    {
        // Result 초기화 
        search_result_request.Clear();

        while (reply.packetBundle == null)
        {
            yield return 0;
        }

        PacketBundle pbundle = reply.packetBundle;

        if (pbundle.reqlist != null)
        {
            foreach (PacketBundle.reqs_ req in reply.packetBundle.reqlist.reqs)
            {
                Debug.Log("Searched ReqItem  Id: " + req.REQID + "Name =  " + req.name + " rcv = " + req.st);

                request_box aReq = new request_box(req.REQID,
                                                   req.fid,
                                                   req.name,
                                                   req.iid,
                                                   req.st
                                            );

                search_result_request.Add(aReq);

                // Every request adds one regardless of st; 2 unread messages plus 3 requests leave
                // the count at 5.
                CountNewMessage += 1;
            }
            IsNewMsgItems();
        }

        searching = false;
        searched = true;
        yield break;

    }
    /// <summary>
    /// Only sends the delete request; the cached search_result keeps the message until the next
    /// search.
    /// </summary>
    public void DeleteMsgItem(long msgid)
    {
        RequestInterface.Req_MsgDelete(msgid);
    }
    public int CountNewMessage = 0;
    public bool IsNewMessage = false;
    /// <summary>
    /// Subtracts without a floor and does not update IsNewMessage, so call IsNewMsgItems
    /// afterwards. With a count of 5, passing 5 gives 0, which IsNewMsgItems reports as no new
    /// message, as it does any negative value.
    /// </summary>
    public void IdentifiNewMsgItems(int iCount)
    {
        CountNewMessage -= iCount;
    }
    public bool IsNewMsgItems()
    {
        if (CountNewMessage > 0)
        {
            IsNewMessage = true;
        }
        else
        {
            IsNewMessage = false;
        }
        return IsNewMessage;
    }
}
