/*
 * Saves and loads an amplifier layout as a binary-serialized list of control statuses.
 * WriteToStream asks each status creator for its status, drops the ones whose names mark them as
 * input or output terminals, and serializes the rest as one list. ReadFromStream deserializes
 * through a binder that admits only the status types, a point type, and lists or arrays of them.
 * Any other type ends the read with FileReadFailException. The constructor hooks assembly
 * resolution so that type names written by this assembly resolve back to it on reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Levfier.GUI.EditorControls.Exceptions;
using Levfier.GUI.Status;
using System.Reflection;

namespace Levfier.FileIO
{
  [Serializable]
  public class AmplifierFile
  {
    #region コンストラクタ
    public AmplifierFile()
    {
      // アセンブリの解決を傍受（静的なハンドラを外してから付けるので、登録は一つだけ）
      AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 現在のアンプファイルをファイルに書き出す
    /// </summary>
    public void WriteToFile(string fileName, IEnumerable<IStatusCreatable> statusCreaters)
    {
      // FileMode.Create replaces any existing file. FileShare.None keeps other openers out until
      // the stream is disposed at the end of the using block.
      using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
      {
        this.WriteToStream(stream, statusCreaters);
      }
    }

    /// <summary>
    /// 現在のアンプファイルをストリームに書き出す
    /// </summary>
    public void WriteToStream(Stream stream, IEnumerable<IStatusCreatable> statusCreaters)
    {
      IFormatter formatter = new BinaryFormatter();
      IList<ControlStatus> controlStatuses = new List<ControlStatus>();

      ControlStatus status;
      foreach (IStatusCreatable control in statusCreaters)
      {
        status = control.GetStatus();
        if (this.IsNotTerminal(status))
        {
          controlStatuses.Add(status);
        }
      }

      // The whole list is written as a single object graph, which is why reading casts the root
      // object back to IList<ControlStatus>.
      formatter.Serialize(stream, controlStatuses);
    }

    /// <summary>
    /// ファイルからアンプを読み込む
    /// </summary>
    public IEnumerable<ControlStatus> ReadFromFile(string fileName)
    {
      using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        // Returning inside the using block is fine because ReadFromStream has already built the
        // whole list before the stream is disposed.
        return this.ReadFromStream(stream);
      }
    }

    /// <summary>
    /// ストリームからアンプを読み込む
    /// </summary>
    public IEnumerable<ControlStatus> ReadFromStream(Stream stream)
    {
      // ステータスの型以外は読み込まない
      IFormatter formatter = new BinaryFormatter() { Binder = new StatusBinder() };
      // A root object of any other type gives null from the as cast and becomes
      // FileReadFailException below. A type the binder refuses throws the same exception from
      // inside Deserialize.
      IList<ControlStatus> list = formatter.Deserialize(stream) as IList<ControlStatus>;
      if (list == null)
        throw new FileReadFailException("ファイルの読み込みに失敗しました。");
      return list;
    }
    #endregion

    #region 非公開インスタンスメソッド
    /// <summary>
    /// 入出力端子以外であるかどうか
    /// </summary>
    private bool IsNotTerminal(ControlStatus status)
    {
      // This is a substring test, so any status whose name contains "Input" or "Output" anywhere
      // is left out of the file. The "Chain" and processor names such as "Hard" or "10 Band" pass.
      bool isInputTerminal = status.Name.Contains("Input");
      bool isOutputTerminal = status.Name.Contains("Output");
      return !(isInputTerminal || isOutputTerminal);
    }

    /// <summary>
    /// このアセンブリがロードされていない場合、ロードを掛ける（他のアセンブリは解決しない）
    /// </summary>
    private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      // Only the simple name is compared, so a request that differs only in version or culture is
      // still answered with this assembly. Returning null for other names leaves them to the
      // normal resolution.
      if (new AssemblyName(args.Name).Name != System.Reflection.Assembly.GetExecutingAssembly().GetName().Name)
        return null;
      string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
      // The executing assembly's own path is loaded again so the requested name binds to the same
      // file.
      return System.Reflection.Assembly.LoadFrom(location);
    }
    #endregion

    #region 内部クラス
    /// <summary>
    /// ファイルから読み込める型を、ステータスとそのリストと配列に限る
    /// </summary>
    private class StatusBinder : SerializationBinder
    {
      /// <summary>
      /// These are the only element types accepted. Point is included because
      /// EditorControlStatus.Position holds a Point.
      /// </summary>
      private static readonly Type[] StatusTypes = new Type[]
      {
        typeof(ControlStatus), typeof(ChainControlStatus), typeof(EditorControlStatus),
        typeof(MainParameterStatus), typeof(ParameterStatus), typeof(System.Windows.Point)
      };

      public override Type BindToType(string assemblyName, string typeName)
      {
        // The name is resolved assembly-qualified, which can trigger the AssemblyResolve hook. A
        // null result is rejected the same way as a type that is not allowed.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsStatusType(type))
          throw new FileReadFailException("ファイルの読み込みに失敗しました。");
        return type;
      }

      private static bool IsStatusType(Type type)
      {
        // Arrays and List<T> are unwrapped recursively. List<T> serializes its backing T[] array,
        // so both forms must pass. For example, List<ParameterStatus> reduces to ParameterStatus
        // and is accepted, while any other generic such as Dictionary<,> fails the definition
        // check.
        if (type.IsArray)
          return IsStatusType(type.GetElementType());
        if (type.IsGenericType)
          return type.GetGenericTypeDefinition() == typeof(List<>) && IsStatusType(type.GetGenericArguments()[0]);
        return StatusTypes.Contains(type);
      }
    }
    #endregion
  }
}
