/*
 * Mirrors Unity log messages into log.txt under Application.dataPath. Initialize must run first.
 * It stores the filter level and flags, opens the file for appending with autoflush, and
 * subscribes HandleLog, which formats and writes each message. The finalizer closes the writer.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using Game;

/// <summary>
/// 日志打印，打印到文件
/// </summary>
public class Log : Singleton<Log>
{
    /// <summary>
    /// 日志文件路径
    /// </summary>
    private string m_strFilePath;
    private StreamWriter m_File;

	private LogType m_LogType;

    bool m_bOutputTrackFilePath;

    bool m_bOutputLogDate;
	public Log()
	{
	}

    ~Log()
    {
        //退出
        if (m_File != null)
        {
            m_File.Close();
        }
    }

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="type"></param>
	/// <param name="outputSourceFilePath"></param>
	/// <param name="outputLogDate"></param>
	public void Initialize(LogType type, bool outputSourceFilePath = true, bool outputLogDate = true)
	{
		m_LogType = type;
        m_bOutputTrackFilePath = outputSourceFilePath;
        m_bOutputLogDate = outputLogDate;

		m_strFilePath = Application.dataPath + "/"  + "log.txt";
		m_File = new StreamWriter(m_strFilePath, true, Encoding.UTF8);
		m_File.AutoFlush = true;
		// This threaded event means HandleLog can run off the main thread.
		Application.logMessageReceivedThreaded+=HandleLog;

		Debug.Log("游戏初始化，Version : " + GameManager.Instance.version);
	}

	/// <summary>
	/// 日志处理函数，包括Unity中的debug.log及抛出的异常
	/// </summary>
	/// <param name="logString"></param>
	/// <param name="stackTrace"></param>
	/// <param name="type"></param>
	private void HandleLog(string logString, string stackTrace, LogType type)
	{
        // If outputSourceFilePath was false, nothing is written at all.
        if (m_bOutputTrackFilePath)
        {
            // 过滤
            if ((int)type > (int)m_LogType && type != LogType.Exception)
            {
                // Taken when the type's numeric value exceeds the configured level. Exceptions
                // never take this path.
                return;
            }

            string logStr = "[" + type.ToString() + "]  " + logString;

            if (m_bOutputLogDate)
            {
                DateTime dt = DateTime.Now;
                // The parts are not zero-padded, so 9:05:07 prints as "9:5:7".
                string time1 = dt.Year + "-" + dt.Month + "-" + dt.Day;
                string time2 = dt.Hour + ":" + dt.Minute + ":" + dt.Second;

                logStr = "[" + time1 + " " + time2 + "] " + logStr;
            }

            // Stack traces are appended only for errors and exceptions, only when dates are
            // enabled, and with no separator.
            if (m_bOutputLogDate)
            {
                if (type == LogType.Error || type == LogType.Exception)
                {
                    logStr += stackTrace;
                }
            }
            m_File.WriteLine(logStr);
        }
	}
}
