/*
 * Wraps one file operation on a path (read, write or delete) as a PoolingTask, routing execution
 * to ExecuteImpl. Read stores the whole file text in data, and Write replaces or appends data
 * after creating the parent folder. Delete removes a file, or else a directory.
 */
using System;
using System.IO;
using UnityEngine;
using GameBasic;

/// <summary>
/// 平台持久化数据存取任务
/// </summary>
public class PersistTask : PoolingTask
{
    public enum Type
    {
        Read,
        Write,
        Delete,
    }

    public Type type;
    public string path;
    public string data;
    public bool appendWrite = false;
    public PersistTask(Type type, string path, string data = null)
    {
        this.type = type;
        this.path = path;
        this.data = data;
        // Hands ExecuteImpl to the base class, so Execute runs the operation chosen by type.
        this.executeImpl = ExecuteImpl;
    }

    private void ExecuteImpl()
    {
        if (type == Type.Read) {
            Read();
        } else if (type == Type.Write) {
            Write();
        } else if (type == Type.Delete) {
            Delete();
        }
    }

    /// <summary>
    /// 读取数据,结果存入data
    /// </summary>
    private void Read()
    {
        // A missing file leaves data unchanged, which is null for a Read task built without data.
        if (!File.Exists(path))
        {
            return;
        }

        StreamReader reader = null;
        // The finally block closes the reader even when reading throws; the exception still
        // propagates.
        try //不一定读得到，使用try
        {
            reader = new StreamReader(path);
            data = reader.ReadToEnd();
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
            }
        }
    }

    private void Write()
    {
        StreamWriter writer = null;
        FileInfo file = new FileInfo(path);
        try {
            var dir = file.Directory;
            // Creating the directory first lets a write to a new nested path succeed.
            if (!file.Directory.Exists)
            {
                dir.Create();
            }

            // With appendWrite false, the default, the file is overwritten; true appends to it.
            writer = new StreamWriter(path, appendWrite);
            writer.Write(data);
        }
        catch (Exception e) {
            throw e;
        }
        finally {
            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
            }
        }
    }

    private void Delete()
    {
        try {
            // Files are checked first; Directory.Delete without the recursive flag throws if the
            // directory is not empty.
            if (File.Exists(path))
            {
                File.Delete(path);
            } else if (Directory.Exists(path)) {
                Directory.Delete(path);
            }
        }
        catch (Exception e) {
            throw e;
        }
    }
}
