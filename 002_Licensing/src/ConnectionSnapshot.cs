/*
 * Models a routing matrix as input and output counts plus an ordered list of input-to-output
 * connection pairs, and saves or loads them under short keys in a key/value store. The outer type
 * and the nested entry type each register a name, a version and a factory with ColorServices, so a
 * loader can create a blank instance and then fill it through Load. Save and Load must use the
 * same keys, or saved data reads back as empty lists and zero counts.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using s4lo;

namespace Licensing {
internal class ConnectionSnapshot:s4lo.IPersistable,IColorDescribable,IColorPersistable,IColorWriter {
    private const string TypeName="S4.Focus.Model.MatrixRoutingInfo";
    private const string OutputCountKey="OC";
    private const string InputCountKey="IC";
    private const string ConnectionsKey="C";

    private List<ConnectionEntry> connections;
    private int outputCount;
    private int inputCount;
    /// <summary>
    /// Each instance gets a fresh id; copies do not share it and Save does not write it.
    /// </summary>
    private readonly ObjectId id=new ObjectId();

    /// <summary>
    /// Used only by the registered Create factory; fields stay unset until Load fills them.
    /// </summary>
    private ConnectionSnapshot() {}
    public ConnectionSnapshot(int inputs,int outputs,IEnumerable<ConnectionEntry> entries) {
      inputCount=inputs;
      outputCount=outputs;
      connections=new List<ConnectionEntry>(entries);
    }
    /// <summary>
    /// Deep copy: each entry is cloned, so changing an entry in the copy leaves the original's
    /// entries untouched.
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
    public string SerializationName => TypeName;
    public FormatVersion Descriptor => TypeVersion;

    public static bool operator !=(ConnectionSnapshot left,ConnectionSnapshot right) {
      return !(left==right);
    }
    /// <summary>
    /// Only the connection lists are compared, pair by pair in order; the counts and ids are
    /// ignored. For example, [(0,1),(2,3)] and [(2,3),(0,1)] are unequal even with the same counts.
    /// </summary>
    public static bool operator ==(ConnectionSnapshot left,ConnectionSnapshot right) {
      bool equal=true;
      equal&=left.connections.Count==right.connections.Count;
      if(!equal) return false;

      for(int i=0; i<left.connections.Count; i++) { equal&=left.connections[i]==right.connections[i]; }
      return equal;
    }

    /// <summary>
    /// Returns the internal list itself, not a copy.
    /// </summary>
    public IEnumerable<ConnectionEntry> GetConnections() {
      return connections;
    }

    /// <summary>
    /// Replaces any current list; an absent count key yields 0. The literal "C" has the same value
    /// as ConnectionsKey.
    /// </summary>
    public void Load(IDataStore data,KeyPath key,s4lo.LoadState context) {
      connections=new List<ConnectionEntry>();
      ColorServices.Read(connections,data,key+"C",context);
      data.Read(key+OutputCountKey,out outputCount,0);
      data.Read(key+InputCountKey,out inputCount,0);
    }

    /// <summary>
    /// Writes the same three keys that Load reads.
    /// </summary>
    public void Save(IDataStore data,KeyPath key,SaveState writer) {
      ColorServices.Write(connections,data,key+"C",writer);
      data.Write(key+OutputCountKey,outputCount);
      data.Write(key+InputCountKey,inputCount);
    }

    /// <summary>
    /// Must run before a snapshot is loaded by name; entries register separately through
    /// RegisterConnection.
    /// </summary>
    internal static void RegisterType() {
      ColorServices.Register(TypeName,TypeVersion,Create);
    }
    private static s4lo.IPersistable Create() {
      return new ConnectionSnapshot();
    }

    /// <summary>
    /// Paired with TypeName at registration and exposed through Descriptor.
    /// </summary>
    private static readonly FormatVersion TypeVersion=new FormatVersion(1,0);

    /// <summary>
    /// One route from an input index to an output index.
    /// </summary>
    public class ConnectionEntry:s4lo.IPersistable,IColorDescribable,IColorPersistable,IColorWriter {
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
      public string SerializationName => TypeName;
      public FormatVersion Descriptor => TypeVersion;

      public static bool operator !=(ConnectionEntry left,ConnectionEntry right) {
        return !(left==right);
      }

      /// <summary>
      /// Equal when both indices match; the id is ignored.
      /// </summary>
      public static bool operator ==(ConnectionEntry left,ConnectionEntry right) {
        return left.inputIndex==right.inputIndex && left.outputIndex==right.outputIndex;
      }

      /// <summary>
      /// An absent key leaves the index at 0, so a missing entry reads as the route (0,0).
      /// </summary>
      public void Load(IDataStore data,KeyPath key,s4lo.LoadState context) {
        data.Read(key+"I",out inputIndex,0);
        data.Read(key+"O",out outputIndex,0);
      }
      public void Save(IDataStore data,KeyPath key,SaveState writer) {
        data.Write(key+"I",inputIndex);
        data.Write(key+"O",outputIndex);
      }

      internal static void RegisterConnection() {
        ColorServices.Register(TypeName,TypeVersion,Create);
      }

      private static s4lo.IPersistable Create() {
        return new ConnectionEntry();
      }

      private static readonly FormatVersion TypeVersion=new FormatVersion(1,0);
    }

  }
}
