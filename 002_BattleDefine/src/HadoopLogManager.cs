/*
 * Collects analytics events as JSON and sends them in batches through SakashoHadoopLog. Each Add
 * overload builds a base record with user_id, user_uqid and timestamp, adds the caller's key/value
 * pairs, serializes the record and queues it under its event ID. Add sends only when ten events
 * are waiting, while AddQuick flushes the whole queue at once. The component registers itself as
 * SA.m_HadoopLogManager in Awake and drops that reference on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class HadoopLogManager : MonoBehaviour 
{
    /// <summary>
    /// 한번에 보낼 수 있는 최대 개수
    /// </summary>
    private const int SEND_MAX = 10;

    /// <summary>
    /// 대기 중인 로그 큐
    /// </summary>
    private Queue<SakashoHadoopLogData> m_Queues = new Queue<SakashoHadoopLogData>();

    /// <summary>
    /// 보낸 로그 데이터
    /// </summary>
    private SakashoHadoopLogData[] m_SendDatas = new SakashoHadoopLogData[SEND_MAX];

    /// <summary>
    /// 하둡 로그용 디버그클래스
    /// </summary>
	private BaseDebug m_Debug = new BaseDebug();


    /// <summary>
    /// Events still in the queue at destroy time, up to nine, are discarded and never sent.
    /// </summary>
    private void OnDestroy()
    {
        m_Queues.Clear();
        m_Queues = null;
        
        // Clearing the shared reference lets callers see that the manager no longer exists, rather
        // than calling into a destroyed one.
        SA.m_HadoopLogManager = null;
    }

    /// <summary>
    /// The manager must be awake before any code logs through SA.m_HadoopLogManager.
    /// </summary>
    void Awake()
    {
        // 참조용 할당
        SA.m_HadoopLogManager = this;
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void AddQuick(string eventId)
    {
        // AddQuick flushes everything in the queue, so older events waiting for a full batch of
        // ten go out with this one.
        Dictionary<string, object> logData = GetBaseLogData();
        AddQueue(eventId, logData);
        SendQuick();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add( string eventId )
    {
        Dictionary<string, object> logData = GetBaseLogData();
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add(string eventId, string key1, string value1)
    {
        Dictionary<string, object> logData = GetBaseLogData();
        // Dictionary.Add throws on a duplicate key. Passing "user_id", "user_uqid" or "timestamp"
        // as a key, or the same key twice, makes the call fail before anything is queued.
        logData.Add(key1, value1);
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add(string eventId, string key1, string value1, string key2, string value2)
    {
        Dictionary<string, object> logData = GetBaseLogData();
        logData.Add(key1, value1);
        logData.Add(key2, value2);
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add(string eventId, string key1, string value1, string key2, string value2, string key3, string value3)
    {
        Dictionary<string, object> logData = GetBaseLogData();
        logData.Add(key1, value1);
        logData.Add(key2, value2);
        logData.Add(key3, value3);
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add(string eventId, string key1, string value1, string key2, string value2, string key3, string value3, string key4, string value4)
    {
        Dictionary<string, object> logData = GetBaseLogData();
        logData.Add(key1, value1);
        logData.Add(key2, value2);
        logData.Add(key3, value3);
        logData.Add(key4, value4);
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add(string eventId, string key1, string value1, string key2, List<string> value2, string key3, string value3)
    {
        Dictionary<string, object> logData = GetBaseLogData();
        logData.Add(key1, value1);
        // The list value is serialized as a JSON array inside the event's JsonData.
        logData.Add(key2, value2);
        logData.Add(key3, value3);
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add(string eventId, string key1, string value1, string key2, string value2, string key3, List<string> value3, string key4, List<string> value4)
    {
        Dictionary<string, object> logData = GetBaseLogData();
        logData.Add(key1, value1);
        logData.Add(key2, value2);
        logData.Add(key3, value3);
        logData.Add(key4, value4);
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그를 추가하고 송신한다
    /// </summary>
    public void Add(string eventId, string key1, List<string> value1, string key2, List<string> value2)
    {
        Dictionary<string, object> logData = GetBaseLogData();
        logData.Add(key1, value1);
        logData.Add(key2, value2);
        AddQueue(eventId, logData);
        Send();
    }

    /// <summary>
    /// 대기 중인 로그에 로그를 추가한다
    /// </summary>
    private void AddQueue(string eventId, Dictionary<string, object> logData)
    {
        SakashoHadoopLogData hadoopLogData = new SakashoHadoopLogData();
        hadoopLogData.EventId = eventId;
        // The record is serialized when it is queued, so the JSON holds the values as they were at
        // that moment, including the timestamp.
        hadoopLogData.JsonData = Json.Serialize(logData);
        m_Queues.Enqueue( hadoopLogData );
    }

    /// <summary>
    /// 기본 로그 정보를 취득한다
    /// </summary>
    private Dictionary<string, object> GetBaseLogData()
    {
        // Before SVO.user_data exists, events carry user_id 0 and an empty user_uqid.
        long userId = 0;
        string userUqId = string.Empty;
        if ( SVO.user_data != null )
        {
            userId = SVO.user_data.user_id;
            userUqId = SVO.user_data.user_uqid;
        }

        return new Dictionary<string, object>
        {
            { "user_id", userId },
            { "user_uqid", userUqId },
            { "timestamp", TimeUtil.GetNowUnixTimeStamp() },
        };
    }

    /// <summary>
    /// 로그를 송신한다
    /// </summary>
    private void Send()
    {

        // Each enqueue is followed by this check, so the queue never goes past ten here. With nine
        // events waiting, the next Add makes ten and all ten are sent, leaving the queue empty.
        if (m_Queues.Count < SEND_MAX)
        {
            return;
        }

        for (int i = 0; i < SEND_MAX; i++)
        {
            // The ten send objects are created once and overwritten on every batch instead of
            // being allocated each time.
            if (m_SendDatas[i] == null)
            {
                m_SendDatas[i] = new SakashoHadoopLogData();
            }

            SakashoHadoopLogData log = m_Queues.Dequeue();
            m_SendDatas[i].EventId = log.EventId;
            m_SendDatas[i].JsonData = log.JsonData;
        }

        // Both callbacks only write a debug line. A failed batch has already been dequeued and is
        // not queued again.
        SakashoHadoopLog.SendLogToHadoop(m_SendDatas, new SakashoSystemCallback.OnSuccess(OnSuccess), new SakashoSystemCallback.OnError(OnError));
    }


    /// <summary>
    /// 전송할 때 큐에 있는 모든 데이터를 보낸다.
    /// </summary>
    private void SendQuick()
    {
        // An empty queue sends nothing.
        if (m_Queues.Count <= 0)
        {
            return;
        }

        int queuesCount = m_Queues.Count;
        // This array matches the queue size exactly, unlike Send's reused buffer of ten. For
        // example, three waiting events send exactly three.
        SakashoHadoopLogData[] sendDatas = new SakashoHadoopLogData[queuesCount];
        for (int i = 0; i < queuesCount; i++)
        {
            if (sendDatas[i] == null)
            {
                sendDatas[i] = new SakashoHadoopLogData();
            }

            SakashoHadoopLogData log = m_Queues.Dequeue();
            sendDatas[i].EventId = log.EventId;
            sendDatas[i].JsonData = log.JsonData;
        }

        SakashoHadoopLog.SendLogToHadoop(sendDatas, new SakashoSystemCallback.OnSuccess(OnSuccess), new SakashoSystemCallback.OnError(OnError));
    }

    /// <summary>
    /// 송신 성공
    /// </summary>
    private void OnSuccess(string data)
    {
        // Writes only a debug line; nothing else depends on the reply data.
        m_Debug.Log("HadoopLogManager >> OnSuccess");
    }

    /// <summary>
    /// 송신 실패
    /// </summary>
    private void OnError(SakashoError error)
    {
        // Writes only a debug line; the error details are not used.
        m_Debug.Log("HadoopLogManager >> OnError");
    }
}
