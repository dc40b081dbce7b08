using System.Collections.Generic;
using System.Linq;
using S4.Core;
using s4lo;

namespace Licensing {
internal class ConnectionSnapshot:FileBundleSource,IDataKeyed,IDataVersioned,IDataNotifier {
    /// <summary>
    /// The store matches saved data to this class by this name, so renaming it stops earlier data
    /// from loading.
    /// </summary>
    private const string TypeName="S4.Focus.Model.MatrixRoutingInfo";
    private const string OutputCountKey="OC";
    private const string InputCountKey="IC";
    private const string ConnectionsKey="C";

    private List<ConnectionEntry> connections;
    private int outputCount;
    private int inputCount;
    private readonly ObjectId id=new ObjectId();

    /// <summary>
    /// Used only by the registered factory. The connection list stays null until Deserialize runs.
    /// </summary>
    private ConnectionSnapshot() {}
    /// <summary>
    /// The sequence is copied into a new list, but the entry objects themselves are shared with the
    /// caller.
    /// </summary>
    public ConnectionSnapshot(int inputs,int outputs,IEnumerable<ConnectionEntry> entries) {
      inputCount=inputs;
      outputCount=outputs;
      connections=new List<ConnectionEntry>(entries);
    }
    /// <summary>
    /// Makes a deep copy: each entry is cloned, so changing the copy's entries leaves the source
    /// untouched.
    /// </summary>
    public ConnectionSnapshot(ConnectionSnapshot other) {
      connections=new List<ConnectionEntry>();
      connections.AddRange(from connection in other.connections select new ConnectionEntry(connection));
      inputCount=other.inputCount;
      outputCount=other.outputCount;
    }

    public int OutputCount => outputCount;
    public int InputCount => inputCount;

    public ObjectId Id => id;
    public string RegistrationName => TypeName;
    public DataTypeVersion Registration => TypeVersion;

    public static bool operator !=(ConnectionSnapshot left,ConnectionSnapshot right) {
      return !(left==right);
    }
    /// <summary>
    /// Equality compares only the connection lists, entry by entry and in order, and ignores the
    /// input and output counts. Both operands must be non-null, because their lists are read
    /// directly.
    /// </summary>
    public static bool operator ==(ConnectionSnapshot left,ConnectionSnapshot right) {
      bool equal=true;
      equal&=left.connections.Count==right.connections.Count;
      if(!equal) return false;

      for(int i=0; i<left.connections.Count; i++) { equal&=left.connections[i]==right.connections[i]; }
      return equal;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy.
    /// </summary>
    public IEnumerable<ConnectionEntry> GetConnections() {
      return connections;
    }

    /// <summary>
    /// Counts missing from the store read as 0. The list is rebuilt, so entries loaded earlier are
    /// dropped.
    /// </summary>
    public void Deserialize(IDataReader data,IDataKey key,IDataReadContext context) {
      connections=new List<ConnectionEntry>();
      // The literal "C" matches ConnectionsKey and must stay in step with Serialize.
      ModelStore.ymli(connections,data,key+"C",context);
      data.xtqq(key+OutputCountKey,out outputCount,0);
      data.xtqq(key+InputCountKey,out inputCount,0);
    }

    public void Serialize(IDataReader data,IDataKey key,IDataWriter writer) {
      ModelStore.ymli(connections,data,key+"C",writer);
      data.xtou(key+OutputCountKey,outputCount);
      data.xtou(key+InputCountKey,inputCount);
    }

    internal static void RegisterType() {
      ModelStore.ymli(TypeName,TypeVersion,Create);
    }
    private static FileBundleSource Create() {
      return new ConnectionSnapshot();
    }

    private static readonly DataTypeVersion TypeVersion=new DataTypeVersion(1,0);

    public class ConnectionEntry:FileBundleSource,IDataKeyed,IDataVersioned,IDataNotifier {
      private const string TypeName="S4.Focus.Model.MatrixRoutingInfo.Connection";
      private const string InputKey="I";
      private const string OutputKey="O";

      private int inputIndex;
      private int outputIndex;
      private readonly ObjectId id=new ObjectId();

      private ConnectionEntry() {}
      public ConnectionEntry(int input,int output) {
        inputIndex=input;
        outputIndex=output;
      }

      public ConnectionEntry(ConnectionEntry other) {
        inputIndex=other.inputIndex;
        outputIndex=other.outputIndex;
      }

      public int InputIndex {
        get {
          return inputIndex;
        }
        set {
          inputIndex=value;
        }
      }

      public int OutputIndex {
        get {
          return outputIndex;
        }
        set {
          outputIndex=value;
        }
      }

      public ObjectId Id => id;
      public string RegistrationName => TypeName;
      public DataTypeVersion Registration => TypeVersion;

      public static bool operator !=(ConnectionEntry left,ConnectionEntry right) {
        return !(left==right);
      }

      /// <summary>
      /// Entries are equal when both indices match. The object ids are not compared.
      /// </summary>
      public static bool operator ==(ConnectionEntry left,ConnectionEntry right) {
        return left.inputIndex==right.inputIndex && left.outputIndex==right.outputIndex;
      }

      public void Deserialize(IDataReader data,IDataKey key,IDataReadContext context) {
        data.xtqq(key+"I",out inputIndex,0);
        data.xtqq(key+"O",out outputIndex,0);
      }
      public void Serialize(IDataReader data,IDataKey key,IDataWriter writer) {
        data.xtou(key+"I",inputIndex);
        data.xtou(key+"O",outputIndex);
      }

      internal static void RegisterConnection() {
        ModelStore.ymli(TypeName,TypeVersion,Create);
      }

      private static FileBundleSource Create() {
        return new ConnectionEntry();
      }

      private static readonly DataTypeVersion TypeVersion=new DataTypeVersion(1,0);
    }

  }
}
