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
      // アセンブリの解決を傍受
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// 現在のアンプファイルをファイルに書き出す
    /// </summary>
    public void WriteToFile(string fileName, IEnumerable<IStatusCreatable> statusCreaters)
    {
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
      IFormatter serialize = new BinaryFormatter();
      IList<ControlStatus> controlStatuses = new List<ControlStatus>();

      ControlStatus status;
      foreach (IStatusCreatable control in statusCreaters)
      {
        status = control.GetStatus();
        if (this.IsIgnore(status))
        {
          controlStatuses.Add(status);
        }
      }

      serialize.Serialize(stream, controlStatuses);
    }

    /// <summary>
    /// ファイルからアンプを読み込む
    /// </summary>
    public IEnumerable<ControlStatus> ReadFromFile(string fileName)
    {
      IEnumerable<ControlStatus> controlStatuses = null;
      using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        controlStatuses = this.ReadFromStream(stream);
      }
      return controlStatuses;
    }

    /// <summary>
    /// ストリームからアンプを読み込む
    /// </summary>
    public IEnumerable<ControlStatus> ReadFromStream(Stream stream)
    {
      IFormatter serialize = new BinaryFormatter();
      object obj = serialize.Deserialize(stream);
      IList<ControlStatus> list = obj as IList<ControlStatus>;
      if (list == null)
        throw new FileReadFailException("ファイルの読み込みに失敗しました。");
      return list;
    }
    #endregion

    #region 非公開インスタンスメソッド
    /// <summary>
    /// 入出力端子以外であるかどうか
    /// </summary>
    private bool IsIgnore(ControlStatus status)
    {
      bool isInputTerminal = status.Name.Contains("Input");
      bool isOutputTerminal = status.Name.Contains("Output");
      return !(isInputTerminal || isOutputTerminal);
    }

    /// <summary>
    /// アセンブリがロードされていない場合、ロードを掛ける
    /// </summary>
    private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      string location = System.Reflection.Assembly.GetExecutingAssembly().Location.ToString();
      return System.Reflection.Assembly.LoadFrom(location);
    }
    #endregion
  }
}
