/*
 * Holds one message chosen from 47 possible sub-message types in a single Protocol Buffers oneof
 * field named msg, or holds nothing at all. The only instance state is the pair msg_ and msgCase_.
 * Each typed property setter writes both of them. Each getter reads msg_ back only when msgCase_
 * names its own member, and ClearMsg resets both together. CalculateSize and WriteTo emit only the
 * active member as one length-delimited field. Parser and MergeFrom(CodedInputStream) read tags
 * until the input ends, and each recognized field replaces the current member. The copy
 * constructor, Equals and GetHashCode all branch on msgCase_, so the member assigned last decides
 * copying, comparison and hashing.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Dorvivo.Minilegend {
#region Messages
/// <summary>
/// The class is sealed, so the serialization, equality and hashing behaviour written here cannot be
/// overridden. Every instance member below reads or writes the two fields msg_ and msgCase_.
/// Implementing pb::IMessage&lt;RPCMsg&gt; lets the Google.Protobuf runtime call WriteTo,
/// CalculateSize and MergeFrom on it, for example when an RPCMsg is nested in another message or
/// parsed through Parser.
/// </summary>
public sealed class RPCMsg : pb::IMessage<RPCMsg> {
  /// <summary>
  /// One parser instance is shared by all callers. Its factory lambda creates a fresh, empty RPCMsg
  /// for every parse, and the library then fills that instance through MergeFrom(CodedInputStream).
  /// A parse therefore never starts from state left behind by an earlier one.
  /// </summary>
  private static readonly pb::MessageParser<RPCMsg> _parser = new pb::MessageParser<RPCMsg>(() => new RPCMsg());
  /// <summary>
  /// DebuggerNonUserCode marks this member, like every other member of the class, as non-user code.
  /// A debugger with Just My Code enabled steps over these members instead of into them.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<RPCMsg> Parser { get { return _parser; } }

  /// <summary>
  /// Looks up the schema description of this message at index 1 of the message types listed by
  /// RpcReflection.Descriptor. That index has to match the position of the RPCMsg definition in
  /// that descriptor. Otherwise this property returns the description of a different message, and
  /// reflection-based tools such as JsonFormatter would then read the wrong schema.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Com.Dorvivo.Minilegend.RpcReflection.Descriptor.MessageTypes[1]; }
  }

  /// <summary>
  /// This is the explicit implementation of the non-generic interface member, and it forwards to
  /// the static Descriptor. Code that holds only a pb::IMessage reference therefore sees the same
  /// descriptor as code that uses the class name.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>
  /// A new message starts with msgCase_ at None and msg_ null. In that state every typed property
  /// returns null, CalculateSize returns 0 and WriteTo writes no bytes.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RPCMsg() {
  }

  /// <summary>
  /// Copy constructor used by Clone. The new message gets the same MsgCase as other. Its member is
  /// whatever that sub-message's own Clone returns, instead of other's instance being handed over
  /// as MergeFrom(RPCMsg) does further down.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RPCMsg(RPCMsg other) : this() {
    // At most one branch runs, because other can hold only one member. When other.MsgCase is None,
    // no branch matches and the copy stays empty. The getter called inside each branch cannot
    // return null, because assigning null to any property switches the case to None.
    switch (other.MsgCase) {
      case MsgOneofCase.SessionStart:
        // Each branch assigns through the typed setter rather than writing msg_ directly, which
        // keeps msgCase_ in step. The same pattern repeats in all 47 branches, one for each member
        // of MsgOneofCase other than None.
        SessionStart = other.SessionStart.Clone();
        break;
      case MsgOneofCase.Handshake:
        Handshake = other.Handshake.Clone();
        break;
      case MsgOneofCase.HandshakeAck:
        HandshakeAck = other.HandshakeAck.Clone();
        break;
      case MsgOneofCase.SessionReady:
        SessionReady = other.SessionReady.Clone();
        break;
      case MsgOneofCase.RpcError:
        RpcError = other.RpcError.Clone();
        break;
      case MsgOneofCase.TeamStatus:
        TeamStatus = other.TeamStatus.Clone();
        break;
      case MsgOneofCase.TeamList:
        TeamList = other.TeamList.Clone();
        break;
      case MsgOneofCase.LoadTeam:
        LoadTeam = other.LoadTeam.Clone();
        break;
      case MsgOneofCase.CreateTeam:
        CreateTeam = other.CreateTeam.Clone();
        break;
      case MsgOneofCase.TeamError:
        TeamError = other.TeamError.Clone();
        break;
      case MsgOneofCase.SetTeamMessage:
        SetTeamMessage = other.SetTeamMessage.Clone();
        break;
      case MsgOneofCase.SetTeamMessageOk:
        SetTeamMessageOk = other.SetTeamMessageOk.Clone();
        break;
      case MsgOneofCase.SetTeamEmblem:
        SetTeamEmblem = other.SetTeamEmblem.Clone();
        break;
      case MsgOneofCase.SetTeamEmblemOk:
        SetTeamEmblemOk = other.SetTeamEmblemOk.Clone();
        break;
      case MsgOneofCase.JoinTeam:
        JoinTeam = other.JoinTeam.Clone();
        break;
      case MsgOneofCase.JoinTeamOk:
        JoinTeamOk = other.JoinTeamOk.Clone();
        break;
      case MsgOneofCase.JoinRequest:
        JoinRequest = other.JoinRequest.Clone();
        break;
      case MsgOneofCase.JoinApproval:
        JoinApproval = other.JoinApproval.Clone();
        break;
      case MsgOneofCase.JoinApprovalOk:
        JoinApprovalOk = other.JoinApprovalOk.Clone();
        break;
      case MsgOneofCase.PlayerJoined:
        PlayerJoined = other.PlayerJoined.Clone();
        break;
      case MsgOneofCase.SearchTeam:
        SearchTeam = other.SearchTeam.Clone();
        break;
      case MsgOneofCase.SearchTeamResult:
        SearchTeamResult = other.SearchTeamResult.Clone();
        break;
      case MsgOneofCase.SearchTeamOk:
        SearchTeamOk = other.SearchTeamOk.Clone();
        break;
      case MsgOneofCase.LeaveTeam:
        LeaveTeam = other.LeaveTeam.Clone();
        break;
      case MsgOneofCase.PlayerLeft:
        PlayerLeft = other.PlayerLeft.Clone();
        break;
      case MsgOneofCase.LeaveTeamOk:
        LeaveTeamOk = other.LeaveTeamOk.Clone();
        break;
      case MsgOneofCase.KickPlayer:
        KickPlayer = other.KickPlayer.Clone();
        break;
      case MsgOneofCase.PlayerKicked:
        PlayerKicked = other.PlayerKicked.Clone();
        break;
      case MsgOneofCase.KickPlayerOk:
        KickPlayerOk = other.KickPlayerOk.Clone();
        break;
      case MsgOneofCase.GetEventHistory:
        GetEventHistory = other.GetEventHistory.Clone();
        break;
      case MsgOneofCase.EventHistory:
        EventHistory = other.EventHistory.Clone();
        break;
      case MsgOneofCase.TeamChat:
        TeamChat = other.TeamChat.Clone();
        break;
      case MsgOneofCase.TeamChatReceived:
        TeamChatReceived = other.TeamChatReceived.Clone();
        break;
      case MsgOneofCase.GetTeamMember:
        GetTeamMember = other.GetTeamMember.Clone();
        break;
      case MsgOneofCase.TeamMemberProfile:
        TeamMemberProfile = other.TeamMemberProfile.Clone();
        break;
      case MsgOneofCase.PromoteMember:
        PromoteMember = other.PromoteMember.Clone();
        break;
      case MsgOneofCase.PlayerStatusChanged:
        PlayerStatusChanged = other.PlayerStatusChanged.Clone();
        break;
      case MsgOneofCase.Disband:
        Disband = other.Disband.Clone();
        break;
      case MsgOneofCase.Disbanded:
        Disbanded = other.Disbanded.Clone();
        break;
      case MsgOneofCase.PromoteMemberOk:
        PromoteMemberOk = other.PromoteMemberOk.Clone();
        break;
      case MsgOneofCase.GetTeamRanking:
        GetTeamRanking = other.GetTeamRanking.Clone();
        break;
      case MsgOneofCase.TeamRanking:
        TeamRanking = other.TeamRanking.Clone();
        break;
      case MsgOneofCase.GetTeamRankingTable:
        GetTeamRankingTable = other.GetTeamRankingTable.Clone();
        break;
      case MsgOneofCase.TeamRankingTable:
        TeamRankingTable = other.TeamRankingTable.Clone();
        break;
      case MsgOneofCase.GetTeamInfo:
        GetTeamInfo = other.GetTeamInfo.Clone();
        break;
      case MsgOneofCase.GetTeamInfoResult:
        GetTeamInfoResult = other.GetTeamInfoResult.Clone();
        break;
      case MsgOneofCase.MembersOnline:
        MembersOnline = other.MembersOnline.Clone();
        break;
    }
  }

  /// <summary>
  /// Returns a copy built by the copy constructor above, so the clone holds the result of the
  /// active member's own Clone. A message with MsgCase None clones to another empty message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RPCMsg Clone() {
    return new RPCMsg(this);
  }

  /// <summary>Field number for the "sessionStart" field.</summary>
  public const int SessionStartFieldNumber = 1;
  /// <summary>
  /// Each of the 47 typed properties that follow is a view onto the single shared slot msg_. Only
  /// one of them can be non-null at a time, and msgCase_ records which one it is. The numeric value
  /// of msgCase_ equals the field number constant declared just above each property, 1 in this
  /// case.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SessionStart SessionStart {
    // Returns null both when nothing is set and when a different member is active; for example,
    // after Handshake was assigned, SessionStart reads as null. The cast cannot fail, because
    // msgCase_ becomes SessionStart only in the setter below, which stores a value of this exact
    // type at the same moment.
    get { return msgCase_ == MsgOneofCase.SessionStart ? (global::Com.Dorvivo.Minilegend.SessionStart) msg_ : null; }
    set {
      // Overwriting msg_ discards whatever member was held before, no matter which property stored
      // it. For example, assigning SessionStart on a message that held a TeamChat makes TeamChat
      // read as null afterwards.
      msg_ = value;
      // A null value switches the whole oneof to None, not just this member. Setting SessionStart
      // to null on a message whose active member is Handshake therefore also removes the
      // Handshake, because the line above has already overwritten msg_ with null.
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SessionStart;
    }
  }

  /// <summary>Field number for the "handshake" field.</summary>
  public const int HandshakeFieldNumber = 2;
  /// <summary>
  /// This is field 2. Like every field from 1 to 15, its tag fits in a single byte on the wire,
  /// which is why WriteTo writes one raw tag byte for it and CalculateSize adds 1.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.Handshake Handshake {
    get { return msgCase_ == MsgOneofCase.Handshake ? (global::Com.Dorvivo.Minilegend.Handshake) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.Handshake;
    }
  }

  /// <summary>Field number for the "handshakeAck" field.</summary>
  public const int HandshakeAckFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.HandshakeAck HandshakeAck {
    get { return msgCase_ == MsgOneofCase.HandshakeAck ? (global::Com.Dorvivo.Minilegend.HandshakeAck) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.HandshakeAck;
    }
  }

  /// <summary>Field number for the "sessionReady" field.</summary>
  public const int SessionReadyFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SessionReady SessionReady {
    get { return msgCase_ == MsgOneofCase.SessionReady ? (global::Com.Dorvivo.Minilegend.SessionReady) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SessionReady;
    }
  }

  /// <summary>Field number for the "rpcError" field.</summary>
  public const int RpcErrorFieldNumber = 5;
  /// <summary>
  /// The member is named RpcError in the property and the enum, but its type is spelled RPCError. A
  /// text search for one spelling misses the other. The parsing branch for tag 42 has to construct
  /// an RPCError to fill this property.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.RPCError RpcError {
    get { return msgCase_ == MsgOneofCase.RpcError ? (global::Com.Dorvivo.Minilegend.RPCError) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.RpcError;
    }
  }

  /// <summary>Field number for the "teamStatus" field.</summary>
  public const int TeamStatusFieldNumber = 6;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamStatus TeamStatus {
    get { return msgCase_ == MsgOneofCase.TeamStatus ? (global::Com.Dorvivo.Minilegend.TeamStatus) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamStatus;
    }
  }

  /// <summary>Field number for the "TeamList" field.</summary>
  public const int TeamListFieldNumber = 7;
  /// <summary>
  /// Field 7 is written with the tag (7 &lt;&lt; 3) | 2 = 58. The shift leaves room for the three
  /// wire-type bits, and 2 is the wire type for an embedded, length-delimited message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamList TeamList {
    get { return msgCase_ == MsgOneofCase.TeamList ? (global::Com.Dorvivo.Minilegend.TeamList) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamList;
    }
  }

  /// <summary>Field number for the "loadTeam" field.</summary>
  public const int LoadTeamFieldNumber = 8;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.LoadTeam LoadTeam {
    get { return msgCase_ == MsgOneofCase.LoadTeam ? (global::Com.Dorvivo.Minilegend.LoadTeam) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.LoadTeam;
    }
  }

  /// <summary>Field number for the "CreateTeam" field.</summary>
  public const int CreateTeamFieldNumber = 9;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.CreateTeam CreateTeam {
    get { return msgCase_ == MsgOneofCase.CreateTeam ? (global::Com.Dorvivo.Minilegend.CreateTeam) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.CreateTeam;
    }
  }

  /// <summary>Field number for the "teamError" field.</summary>
  public const int TeamErrorFieldNumber = 10;
  /// <summary>
  /// Field 10 gives the tag (10 &lt;&lt; 3) | 2 = 82. That value is below 128, so it is still
  /// written as a single byte and read back as case 82 in MergeFrom.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamError TeamError {
    get { return msgCase_ == MsgOneofCase.TeamError ? (global::Com.Dorvivo.Minilegend.TeamError) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamError;
    }
  }

  /// <summary>Field number for the "setTeamMessage" field.</summary>
  public const int SetTeamMessageFieldNumber = 11;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SetTeamMessage SetTeamMessage {
    get { return msgCase_ == MsgOneofCase.SetTeamMessage ? (global::Com.Dorvivo.Minilegend.SetTeamMessage) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SetTeamMessage;
    }
  }

  /// <summary>Field number for the "setTeamMessageOk" field.</summary>
  public const int SetTeamMessageOkFieldNumber = 12;
  /// <summary>
  /// Property and enum names end in Ok, while the sub-message type ends in OK. The same pairing
  /// holds for SetTeamEmblemOk, JoinTeamOk, JoinApprovalOk, SearchTeamOk, LeaveTeamOk, KickPlayerOk
  /// and PromoteMemberOk. Wherever a new instance is created, as in the parsing branch for tag 98,
  /// the type name has to be written with OK.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SetTeamMessageOK SetTeamMessageOk {
    get { return msgCase_ == MsgOneofCase.SetTeamMessageOk ? (global::Com.Dorvivo.Minilegend.SetTeamMessageOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SetTeamMessageOk;
    }
  }

  /// <summary>Field number for the "setTeamEmblem" field.</summary>
  public const int SetTeamEmblemFieldNumber = 13;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SetTeamEmblem SetTeamEmblem {
    get { return msgCase_ == MsgOneofCase.SetTeamEmblem ? (global::Com.Dorvivo.Minilegend.SetTeamEmblem) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SetTeamEmblem;
    }
  }

  /// <summary>Field number for the "setTeamEmblemOk" field.</summary>
  public const int SetTeamEmblemOkFieldNumber = 14;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SetTeamEmblemOK SetTeamEmblemOk {
    get { return msgCase_ == MsgOneofCase.SetTeamEmblemOk ? (global::Com.Dorvivo.Minilegend.SetTeamEmblemOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SetTeamEmblemOk;
    }
  }

  /// <summary>Field number for the "joinTeam" field.</summary>
  public const int JoinTeamFieldNumber = 15;
  /// <summary>
  /// Field 15 is the last member whose tag takes one byte: (15 &lt;&lt; 3) | 2 = 122, which is
  /// still below 128. WriteTo emits the single byte 122 for it, and CalculateSize counts 1.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.JoinTeam JoinTeam {
    get { return msgCase_ == MsgOneofCase.JoinTeam ? (global::Com.Dorvivo.Minilegend.JoinTeam) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.JoinTeam;
    }
  }

  /// <summary>Field number for the "joinTeamOk" field.</summary>
  public const int JoinTeamOkFieldNumber = 16;
  /// <summary>
  /// From field 16 on, tags need two varint bytes, because (16 &lt;&lt; 3) | 2 = 130 is above 127.
  /// This property and every later one therefore cost 2 tag bytes in CalculateSize instead of 1.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.JoinTeamOK JoinTeamOk {
    get { return msgCase_ == MsgOneofCase.JoinTeamOk ? (global::Com.Dorvivo.Minilegend.JoinTeamOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.JoinTeamOk;
    }
  }

  /// <summary>Field number for the "joinRequest" field.</summary>
  public const int JoinRequestFieldNumber = 17;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.JoinRequest JoinRequest {
    get { return msgCase_ == MsgOneofCase.JoinRequest ? (global::Com.Dorvivo.Minilegend.JoinRequest) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.JoinRequest;
    }
  }

  /// <summary>Field number for the "joinApproval" field.</summary>
  public const int JoinApprovalFieldNumber = 18;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.JoinApproval JoinApproval {
    get { return msgCase_ == MsgOneofCase.JoinApproval ? (global::Com.Dorvivo.Minilegend.JoinApproval) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.JoinApproval;
    }
  }

  /// <summary>Field number for the "joinApprovalOk" field.</summary>
  public const int JoinApprovalOkFieldNumber = 19;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.JoinApprovalOK JoinApprovalOk {
    get { return msgCase_ == MsgOneofCase.JoinApprovalOk ? (global::Com.Dorvivo.Minilegend.JoinApprovalOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.JoinApprovalOk;
    }
  }

  /// <summary>Field number for the "playerJoined" field.</summary>
  public const int PlayerJoinedFieldNumber = 20;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.PlayerJoined PlayerJoined {
    get { return msgCase_ == MsgOneofCase.PlayerJoined ? (global::Com.Dorvivo.Minilegend.PlayerJoined) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.PlayerJoined;
    }
  }

  /// <summary>Field number for the "searchTeam" field.</summary>
  public const int SearchTeamFieldNumber = 21;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SearchTeam SearchTeam {
    get { return msgCase_ == MsgOneofCase.SearchTeam ? (global::Com.Dorvivo.Minilegend.SearchTeam) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SearchTeam;
    }
  }

  /// <summary>Field number for the "searchTeamResult" field.</summary>
  public const int SearchTeamResultFieldNumber = 22;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SearchTeamResult SearchTeamResult {
    get { return msgCase_ == MsgOneofCase.SearchTeamResult ? (global::Com.Dorvivo.Minilegend.SearchTeamResult) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SearchTeamResult;
    }
  }

  /// <summary>Field number for the "searchTeamOk" field.</summary>
  public const int SearchTeamOkFieldNumber = 23;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.SearchTeamOK SearchTeamOk {
    get { return msgCase_ == MsgOneofCase.SearchTeamOk ? (global::Com.Dorvivo.Minilegend.SearchTeamOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.SearchTeamOk;
    }
  }

  /// <summary>Field number for the "leaveTeam" field.</summary>
  public const int LeaveTeamFieldNumber = 24;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.LeaveTeam LeaveTeam {
    get { return msgCase_ == MsgOneofCase.LeaveTeam ? (global::Com.Dorvivo.Minilegend.LeaveTeam) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.LeaveTeam;
    }
  }

  /// <summary>Field number for the "PlayerLeft" field.</summary>
  public const int PlayerLeftFieldNumber = 25;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.PlayerLeft PlayerLeft {
    get { return msgCase_ == MsgOneofCase.PlayerLeft ? (global::Com.Dorvivo.Minilegend.PlayerLeft) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.PlayerLeft;
    }
  }

  /// <summary>Field number for the "leaveTeamOk" field.</summary>
  public const int LeaveTeamOkFieldNumber = 26;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.LeaveTeamOK LeaveTeamOk {
    get { return msgCase_ == MsgOneofCase.LeaveTeamOk ? (global::Com.Dorvivo.Minilegend.LeaveTeamOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.LeaveTeamOk;
    }
  }

  /// <summary>Field number for the "kickPlayer" field.</summary>
  public const int KickPlayerFieldNumber = 27;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.KickPlayer KickPlayer {
    get { return msgCase_ == MsgOneofCase.KickPlayer ? (global::Com.Dorvivo.Minilegend.KickPlayer) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.KickPlayer;
    }
  }

  /// <summary>Field number for the "playerKicked" field.</summary>
  public const int PlayerKickedFieldNumber = 28;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.PlayerKicked PlayerKicked {
    get { return msgCase_ == MsgOneofCase.PlayerKicked ? (global::Com.Dorvivo.Minilegend.PlayerKicked) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.PlayerKicked;
    }
  }

  /// <summary>Field number for the "kickPlayerOk" field.</summary>
  public const int KickPlayerOkFieldNumber = 29;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.KickPlayerOK KickPlayerOk {
    get { return msgCase_ == MsgOneofCase.KickPlayerOk ? (global::Com.Dorvivo.Minilegend.KickPlayerOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.KickPlayerOk;
    }
  }

  /// <summary>Field number for the "GetEventHistory" field.</summary>
  public const int GetEventHistoryFieldNumber = 30;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.GetEventHistory GetEventHistory {
    get { return msgCase_ == MsgOneofCase.GetEventHistory ? (global::Com.Dorvivo.Minilegend.GetEventHistory) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.GetEventHistory;
    }
  }

  /// <summary>Field number for the "EventHistory" field.</summary>
  public const int EventHistoryFieldNumber = 31;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.EventHistory EventHistory {
    get { return msgCase_ == MsgOneofCase.EventHistory ? (global::Com.Dorvivo.Minilegend.EventHistory) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.EventHistory;
    }
  }

  /// <summary>Field number for the "teamChat" field.</summary>
  public const int TeamChatFieldNumber = 32;
  /// <summary>
  /// Field 32 starts the range whose second tag byte is 2. The tag is (32 &lt;&lt; 3) | 2 = 258.
  /// Its low seven bits, 258 &amp; 127 = 2, get the continuation bit set to make 130, and 258
  /// &gt;&gt; 7 = 2 follows, giving the raw bytes 130, 2 used in WriteTo.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamChat TeamChat {
    get { return msgCase_ == MsgOneofCase.TeamChat ? (global::Com.Dorvivo.Minilegend.TeamChat) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamChat;
    }
  }

  /// <summary>Field number for the "teamChatReceived" field.</summary>
  public const int TeamChatReceivedFieldNumber = 33;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamChatReceived TeamChatReceived {
    get { return msgCase_ == MsgOneofCase.TeamChatReceived ? (global::Com.Dorvivo.Minilegend.TeamChatReceived) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamChatReceived;
    }
  }

  /// <summary>Field number for the "getTeamMember" field.</summary>
  public const int GetTeamMemberFieldNumber = 34;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.GetTeamMember GetTeamMember {
    get { return msgCase_ == MsgOneofCase.GetTeamMember ? (global::Com.Dorvivo.Minilegend.GetTeamMember) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.GetTeamMember;
    }
  }

  /// <summary>Field number for the "teamMemberProfile" field.</summary>
  public const int TeamMemberProfileFieldNumber = 35;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamMemberProfile TeamMemberProfile {
    get { return msgCase_ == MsgOneofCase.TeamMemberProfile ? (global::Com.Dorvivo.Minilegend.TeamMemberProfile) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamMemberProfile;
    }
  }

  /// <summary>Field number for the "PromoteMember" field.</summary>
  public const int PromoteMemberFieldNumber = 36;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.PromoteMember PromoteMember {
    get { return msgCase_ == MsgOneofCase.PromoteMember ? (global::Com.Dorvivo.Minilegend.PromoteMember) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.PromoteMember;
    }
  }

  /// <summary>Field number for the "PlayerStatusChanged" field.</summary>
  public const int PlayerStatusChangedFieldNumber = 37;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.PlayerStatusChanged PlayerStatusChanged {
    get { return msgCase_ == MsgOneofCase.PlayerStatusChanged ? (global::Com.Dorvivo.Minilegend.PlayerStatusChanged) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.PlayerStatusChanged;
    }
  }

  /// <summary>Field number for the "Disband" field.</summary>
  public const int DisbandFieldNumber = 38;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.Disband Disband {
    get { return msgCase_ == MsgOneofCase.Disband ? (global::Com.Dorvivo.Minilegend.Disband) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.Disband;
    }
  }

  /// <summary>Field number for the "Disbanded" field.</summary>
  public const int DisbandedFieldNumber = 39;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.Disbanded Disbanded {
    get { return msgCase_ == MsgOneofCase.Disbanded ? (global::Com.Dorvivo.Minilegend.Disbanded) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.Disbanded;
    }
  }

  /// <summary>Field number for the "PromoteMemberOk" field.</summary>
  public const int PromoteMemberOkFieldNumber = 40;
  /// <summary>
  /// Field numbers identify a member on the wire; names and declaration order do not.
  /// PromoteMemberOk is field 40, after Disband and Disbanded, not next to PromoteMember at 36.
  /// Changing any number here would make bytes written with the old number parse as another member,
  /// or fall into the default branch of MergeFrom and be skipped.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.PromoteMemberOK PromoteMemberOk {
    get { return msgCase_ == MsgOneofCase.PromoteMemberOk ? (global::Com.Dorvivo.Minilegend.PromoteMemberOK) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.PromoteMemberOk;
    }
  }

  /// <summary>Field number for the "GetTeamRanking" field.</summary>
  public const int GetTeamRankingFieldNumber = 41;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.GetTeamRanking GetTeamRanking {
    get { return msgCase_ == MsgOneofCase.GetTeamRanking ? (global::Com.Dorvivo.Minilegend.GetTeamRanking) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.GetTeamRanking;
    }
  }

  /// <summary>Field number for the "TeamRanking" field.</summary>
  public const int TeamRankingFieldNumber = 42;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamRanking TeamRanking {
    get { return msgCase_ == MsgOneofCase.TeamRanking ? (global::Com.Dorvivo.Minilegend.TeamRanking) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamRanking;
    }
  }

  /// <summary>Field number for the "GetTeamRankingTable" field.</summary>
  public const int GetTeamRankingTableFieldNumber = 43;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.GetTeamRankingTable GetTeamRankingTable {
    get { return msgCase_ == MsgOneofCase.GetTeamRankingTable ? (global::Com.Dorvivo.Minilegend.GetTeamRankingTable) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.GetTeamRankingTable;
    }
  }

  /// <summary>Field number for the "TeamRankingTable" field.</summary>
  public const int TeamRankingTableFieldNumber = 44;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.TeamRankingTable TeamRankingTable {
    get { return msgCase_ == MsgOneofCase.TeamRankingTable ? (global::Com.Dorvivo.Minilegend.TeamRankingTable) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.TeamRankingTable;
    }
  }

  /// <summary>Field number for the "GetTeamInfo" field.</summary>
  public const int GetTeamInfoFieldNumber = 45;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.GetTeamInfo GetTeamInfo {
    get { return msgCase_ == MsgOneofCase.GetTeamInfo ? (global::Com.Dorvivo.Minilegend.GetTeamInfo) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.GetTeamInfo;
    }
  }

  /// <summary>Field number for the "GetTeamInfoResult" field.</summary>
  public const int GetTeamInfoResultFieldNumber = 46;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.GetTeamInfoResult GetTeamInfoResult {
    get { return msgCase_ == MsgOneofCase.GetTeamInfoResult ? (global::Com.Dorvivo.Minilegend.GetTeamInfoResult) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.GetTeamInfoResult;
    }
  }

  /// <summary>Field number for the "MembersOnline" field.</summary>
  public const int MembersOnlineFieldNumber = 47;
  /// <summary>
  /// Field 47 is the highest number in use. A member added as field 48 would need a property here,
  /// an enum value, and a branch in the copy constructor, Equals, GetHashCode, WriteTo,
  /// CalculateSize and both MergeFrom methods. Its tag, (48 &lt;&lt; 3) | 2 = 386, would be written
  /// as the bytes 130, 3 and read back as 386.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Dorvivo.Minilegend.MembersOnline MembersOnline {
    get { return msgCase_ == MsgOneofCase.MembersOnline ? (global::Com.Dorvivo.Minilegend.MembersOnline) msg_ : null; }
    set {
      msg_ = value;
      msgCase_ = value == null ? MsgOneofCase.None : MsgOneofCase.MembersOnline;
    }
  }

  /// <summary>
  /// This is the one storage slot shared by all 47 members. Its static type is object, so msgCase_
  /// is the only record of what it holds. The two fields must always be written together, as the
  /// property setters and ClearMsg do.
  /// </summary>
  private object msg_;
  /// <summary>
  /// Each enum value equals the field number of the matching member, so (int)MsgCase is that field
  /// number. GetHashCode mixes this integer in directly.
  /// </summary>
  public enum MsgOneofCase {
    /// <summary>
    /// Protocol Buffers field numbers start at 1, so 0 can mean that no member is set without
    /// colliding with a real field.
    /// </summary>
    None = 0,
    SessionStart = 1,
    Handshake = 2,
    HandshakeAck = 3,
    SessionReady = 4,
    RpcError = 5,
    TeamStatus = 6,
    TeamList = 7,
    LoadTeam = 8,
    CreateTeam = 9,
    TeamError = 10,
    SetTeamMessage = 11,
    SetTeamMessageOk = 12,
    SetTeamEmblem = 13,
    SetTeamEmblemOk = 14,
    JoinTeam = 15,
    JoinTeamOk = 16,
    JoinRequest = 17,
    JoinApproval = 18,
    JoinApprovalOk = 19,
    PlayerJoined = 20,
    SearchTeam = 21,
    SearchTeamResult = 22,
    SearchTeamOk = 23,
    LeaveTeam = 24,
    PlayerLeft = 25,
    LeaveTeamOk = 26,
    KickPlayer = 27,
    PlayerKicked = 28,
    KickPlayerOk = 29,
    GetEventHistory = 30,
    EventHistory = 31,
    TeamChat = 32,
    TeamChatReceived = 33,
    GetTeamMember = 34,
    TeamMemberProfile = 35,
    PromoteMember = 36,
    PlayerStatusChanged = 37,
    Disband = 38,
    Disbanded = 39,
    PromoteMemberOk = 40,
    GetTeamRanking = 41,
    TeamRanking = 42,
    GetTeamRankingTable = 43,
    TeamRankingTable = 44,
    GetTeamInfo = 45,
    GetTeamInfoResult = 46,
    /// <summary>
    /// This value must stay at 47 to match MembersOnlineFieldNumber, the raw tag bytes 250, 2 in
    /// WriteTo and the parse case 378.
    /// </summary>
    MembersOnline = 47,
  }
  /// <summary>
  /// Starts at None, so a freshly constructed message, including the one Parser creates before
  /// reading, reports no active member.
  /// </summary>
  private MsgOneofCase msgCase_ = MsgOneofCase.None;
  /// <summary>
  /// MsgCase is read-only from outside. Callers change the case only by assigning one of the typed
  /// properties or by calling ClearMsg, and that is what keeps it consistent with msg_.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MsgOneofCase MsgCase {
    get { return msgCase_; }
  }

  /// <summary>
  /// Empties the oneof by resetting both halves of the state together. Afterwards every typed
  /// property returns null, the message serializes to zero bytes, and it compares equal to a new
  /// RPCMsg().
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMsg() {
    msgCase_ = MsgOneofCase.None;
    msg_ = null;
  }
  /// <summary>
  /// The as cast yields null for any object that is not an RPCMsg, and the typed overload below
  /// turns that null into false. Comparing with a string or with another message type therefore
  /// simply returns unequal.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as RPCMsg);
  }

  /// <summary>
  /// Compares the two messages member by member. A getter returns null for every member that is not
  /// active, so on each side at most one comparison involves a non-null value and all the others
  /// compare null with null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(RPCMsg other) {
    // A null argument is never equal. This check also covers the failed cast passed in from the
    // object overload.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // When both references point to the same instance, the method returns true without reading any
    // member.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The static object.Equals returns true when both sides are null and false when only one is;
    // otherwise it calls the sub-message's Equals. For example, if this holds a SessionStart and
    // other holds a Handshake, the method returns false right here, because other.SessionStart is
    // null.
    if (!object.Equals(SessionStart, other.SessionStart)) return false;
    if (!object.Equals(Handshake, other.Handshake)) return false;
    if (!object.Equals(HandshakeAck, other.HandshakeAck)) return false;
    if (!object.Equals(SessionReady, other.SessionReady)) return false;
    if (!object.Equals(RpcError, other.RpcError)) return false;
    if (!object.Equals(TeamStatus, other.TeamStatus)) return false;
    if (!object.Equals(TeamList, other.TeamList)) return false;
    if (!object.Equals(LoadTeam, other.LoadTeam)) return false;
    if (!object.Equals(CreateTeam, other.CreateTeam)) return false;
    if (!object.Equals(TeamError, other.TeamError)) return false;
    if (!object.Equals(SetTeamMessage, other.SetTeamMessage)) return false;
    if (!object.Equals(SetTeamMessageOk, other.SetTeamMessageOk)) return false;
    if (!object.Equals(SetTeamEmblem, other.SetTeamEmblem)) return false;
    if (!object.Equals(SetTeamEmblemOk, other.SetTeamEmblemOk)) return false;
    if (!object.Equals(JoinTeam, other.JoinTeam)) return false;
    if (!object.Equals(JoinTeamOk, other.JoinTeamOk)) return false;
    if (!object.Equals(JoinRequest, other.JoinRequest)) return false;
    if (!object.Equals(JoinApproval, other.JoinApproval)) return false;
    if (!object.Equals(JoinApprovalOk, other.JoinApprovalOk)) return false;
    if (!object.Equals(PlayerJoined, other.PlayerJoined)) return false;
    if (!object.Equals(SearchTeam, other.SearchTeam)) return false;
    if (!object.Equals(SearchTeamResult, other.SearchTeamResult)) return false;
    if (!object.Equals(SearchTeamOk, other.SearchTeamOk)) return false;
    if (!object.Equals(LeaveTeam, other.LeaveTeam)) return false;
    if (!object.Equals(PlayerLeft, other.PlayerLeft)) return false;
    if (!object.Equals(LeaveTeamOk, other.LeaveTeamOk)) return false;
    if (!object.Equals(KickPlayer, other.KickPlayer)) return false;
    if (!object.Equals(PlayerKicked, other.PlayerKicked)) return false;
    if (!object.Equals(KickPlayerOk, other.KickPlayerOk)) return false;
    if (!object.Equals(GetEventHistory, other.GetEventHistory)) return false;
    if (!object.Equals(EventHistory, other.EventHistory)) return false;
    if (!object.Equals(TeamChat, other.TeamChat)) return false;
    if (!object.Equals(TeamChatReceived, other.TeamChatReceived)) return false;
    if (!object.Equals(GetTeamMember, other.GetTeamMember)) return false;
    if (!object.Equals(TeamMemberProfile, other.TeamMemberProfile)) return false;
    if (!object.Equals(PromoteMember, other.PromoteMember)) return false;
    if (!object.Equals(PlayerStatusChanged, other.PlayerStatusChanged)) return false;
    if (!object.Equals(Disband, other.Disband)) return false;
    if (!object.Equals(Disbanded, other.Disbanded)) return false;
    if (!object.Equals(PromoteMemberOk, other.PromoteMemberOk)) return false;
    if (!object.Equals(GetTeamRanking, other.GetTeamRanking)) return false;
    if (!object.Equals(TeamRanking, other.TeamRanking)) return false;
    if (!object.Equals(GetTeamRankingTable, other.GetTeamRankingTable)) return false;
    if (!object.Equals(TeamRankingTable, other.TeamRankingTable)) return false;
    if (!object.Equals(GetTeamInfo, other.GetTeamInfo)) return false;
    if (!object.Equals(GetTeamInfoResult, other.GetTeamInfoResult)) return false;
    if (!object.Equals(MembersOnline, other.MembersOnline)) return false;
    // The case comparison runs after all the member checks. When both messages are at None, every
    // line above compares null with null, and this line, seeing None on both sides, lets the
    // method return true.
    if (MsgCase != other.MsgCase) return false;
    return true;
  }

  /// <summary>
  /// Starts from 1, mixes in the hash of the one active member by XOR, and finally XORs in the case
  /// number. Two messages that Equals treats as equal have the same active case. If the sub-message
  /// hashes agree with their own Equals, such messages also produce the same hash.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Only the line matching msgCase_ runs, and its getter is non-null at that point. A setter
    // given null moves the case to None rather than leaving this case set over an empty slot.
    if (msgCase_ == MsgOneofCase.SessionStart) hash ^= SessionStart.GetHashCode();
    if (msgCase_ == MsgOneofCase.Handshake) hash ^= Handshake.GetHashCode();
    if (msgCase_ == MsgOneofCase.HandshakeAck) hash ^= HandshakeAck.GetHashCode();
    if (msgCase_ == MsgOneofCase.SessionReady) hash ^= SessionReady.GetHashCode();
    if (msgCase_ == MsgOneofCase.RpcError) hash ^= RpcError.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamStatus) hash ^= TeamStatus.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamList) hash ^= TeamList.GetHashCode();
    if (msgCase_ == MsgOneofCase.LoadTeam) hash ^= LoadTeam.GetHashCode();
    if (msgCase_ == MsgOneofCase.CreateTeam) hash ^= CreateTeam.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamError) hash ^= TeamError.GetHashCode();
    if (msgCase_ == MsgOneofCase.SetTeamMessage) hash ^= SetTeamMessage.GetHashCode();
    if (msgCase_ == MsgOneofCase.SetTeamMessageOk) hash ^= SetTeamMessageOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.SetTeamEmblem) hash ^= SetTeamEmblem.GetHashCode();
    if (msgCase_ == MsgOneofCase.SetTeamEmblemOk) hash ^= SetTeamEmblemOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.JoinTeam) hash ^= JoinTeam.GetHashCode();
    if (msgCase_ == MsgOneofCase.JoinTeamOk) hash ^= JoinTeamOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.JoinRequest) hash ^= JoinRequest.GetHashCode();
    if (msgCase_ == MsgOneofCase.JoinApproval) hash ^= JoinApproval.GetHashCode();
    if (msgCase_ == MsgOneofCase.JoinApprovalOk) hash ^= JoinApprovalOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.PlayerJoined) hash ^= PlayerJoined.GetHashCode();
    if (msgCase_ == MsgOneofCase.SearchTeam) hash ^= SearchTeam.GetHashCode();
    if (msgCase_ == MsgOneofCase.SearchTeamResult) hash ^= SearchTeamResult.GetHashCode();
    if (msgCase_ == MsgOneofCase.SearchTeamOk) hash ^= SearchTeamOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.LeaveTeam) hash ^= LeaveTeam.GetHashCode();
    if (msgCase_ == MsgOneofCase.PlayerLeft) hash ^= PlayerLeft.GetHashCode();
    if (msgCase_ == MsgOneofCase.LeaveTeamOk) hash ^= LeaveTeamOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.KickPlayer) hash ^= KickPlayer.GetHashCode();
    if (msgCase_ == MsgOneofCase.PlayerKicked) hash ^= PlayerKicked.GetHashCode();
    if (msgCase_ == MsgOneofCase.KickPlayerOk) hash ^= KickPlayerOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.GetEventHistory) hash ^= GetEventHistory.GetHashCode();
    if (msgCase_ == MsgOneofCase.EventHistory) hash ^= EventHistory.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamChat) hash ^= TeamChat.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamChatReceived) hash ^= TeamChatReceived.GetHashCode();
    if (msgCase_ == MsgOneofCase.GetTeamMember) hash ^= GetTeamMember.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamMemberProfile) hash ^= TeamMemberProfile.GetHashCode();
    if (msgCase_ == MsgOneofCase.PromoteMember) hash ^= PromoteMember.GetHashCode();
    if (msgCase_ == MsgOneofCase.PlayerStatusChanged) hash ^= PlayerStatusChanged.GetHashCode();
    if (msgCase_ == MsgOneofCase.Disband) hash ^= Disband.GetHashCode();
    if (msgCase_ == MsgOneofCase.Disbanded) hash ^= Disbanded.GetHashCode();
    if (msgCase_ == MsgOneofCase.PromoteMemberOk) hash ^= PromoteMemberOk.GetHashCode();
    if (msgCase_ == MsgOneofCase.GetTeamRanking) hash ^= GetTeamRanking.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamRanking) hash ^= TeamRanking.GetHashCode();
    if (msgCase_ == MsgOneofCase.GetTeamRankingTable) hash ^= GetTeamRankingTable.GetHashCode();
    if (msgCase_ == MsgOneofCase.TeamRankingTable) hash ^= TeamRankingTable.GetHashCode();
    if (msgCase_ == MsgOneofCase.GetTeamInfo) hash ^= GetTeamInfo.GetHashCode();
    if (msgCase_ == MsgOneofCase.GetTeamInfoResult) hash ^= GetTeamInfoResult.GetHashCode();
    if (msgCase_ == MsgOneofCase.MembersOnline) hash ^= MembersOnline.GetHashCode();
    // For example, an empty message hashes to 1 ^ 0 = 1. A message holding a Handshake whose own
    // hash is h gives (1 ^ h) ^ 2. The same sub-message placed in two different members therefore
    // always yields two different hashes, because XOR with distinct case numbers gives distinct
    // results.
    hash ^= (int) msgCase_;
    return hash;
  }

  /// <summary>
  /// Returns the message as JSON text through the library's diagnostic formatter. The output is
  /// meant for logs and debugging, not for parsing back.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes the active member, if any, as one length-delimited field. It emits the tag bytes for
  /// the field number with wire type 2, then lets WriteMessage write the length prefix and the
  /// body. Exactly one block below can match, and none matches for None. The byte count must agree
  /// with CalculateSize, which the library uses to size buffers and length prefixes.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (msgCase_ == MsgOneofCase.SessionStart) {
      // 10 is (1 << 3) | 2: field number 1 shifted past the three wire-type bits, combined with
      // wire type 2 for an embedded message.
      output.WriteRawTag(10);
      output.WriteMessage(SessionStart);
    }
    if (msgCase_ == MsgOneofCase.Handshake) {
      output.WriteRawTag(18);
      output.WriteMessage(Handshake);
    }
    if (msgCase_ == MsgOneofCase.HandshakeAck) {
      output.WriteRawTag(26);
      output.WriteMessage(HandshakeAck);
    }
    if (msgCase_ == MsgOneofCase.SessionReady) {
      output.WriteRawTag(34);
      output.WriteMessage(SessionReady);
    }
    if (msgCase_ == MsgOneofCase.RpcError) {
      output.WriteRawTag(42);
      output.WriteMessage(RpcError);
    }
    if (msgCase_ == MsgOneofCase.TeamStatus) {
      output.WriteRawTag(50);
      output.WriteMessage(TeamStatus);
    }
    if (msgCase_ == MsgOneofCase.TeamList) {
      output.WriteRawTag(58);
      output.WriteMessage(TeamList);
    }
    if (msgCase_ == MsgOneofCase.LoadTeam) {
      output.WriteRawTag(66);
      output.WriteMessage(LoadTeam);
    }
    if (msgCase_ == MsgOneofCase.CreateTeam) {
      output.WriteRawTag(74);
      output.WriteMessage(CreateTeam);
    }
    if (msgCase_ == MsgOneofCase.TeamError) {
      output.WriteRawTag(82);
      output.WriteMessage(TeamError);
    }
    if (msgCase_ == MsgOneofCase.SetTeamMessage) {
      output.WriteRawTag(90);
      output.WriteMessage(SetTeamMessage);
    }
    if (msgCase_ == MsgOneofCase.SetTeamMessageOk) {
      output.WriteRawTag(98);
      output.WriteMessage(SetTeamMessageOk);
    }
    if (msgCase_ == MsgOneofCase.SetTeamEmblem) {
      output.WriteRawTag(106);
      output.WriteMessage(SetTeamEmblem);
    }
    if (msgCase_ == MsgOneofCase.SetTeamEmblemOk) {
      output.WriteRawTag(114);
      output.WriteMessage(SetTeamEmblemOk);
    }
    if (msgCase_ == MsgOneofCase.JoinTeam) {
      output.WriteRawTag(122);
      output.WriteMessage(JoinTeam);
    }
    if (msgCase_ == MsgOneofCase.JoinTeamOk) {
      // Field 16 gives (16 << 3) | 2 = 130, which needs a varint continuation byte. Its low seven
      // bits, 2, with the high bit set make the first byte 130, and 130 >> 7 = 1 is the second
      // byte.
      output.WriteRawTag(130, 1);
      output.WriteMessage(JoinTeamOk);
    }
    if (msgCase_ == MsgOneofCase.JoinRequest) {
      output.WriteRawTag(138, 1);
      output.WriteMessage(JoinRequest);
    }
    if (msgCase_ == MsgOneofCase.JoinApproval) {
      output.WriteRawTag(146, 1);
      output.WriteMessage(JoinApproval);
    }
    if (msgCase_ == MsgOneofCase.JoinApprovalOk) {
      output.WriteRawTag(154, 1);
      output.WriteMessage(JoinApprovalOk);
    }
    if (msgCase_ == MsgOneofCase.PlayerJoined) {
      output.WriteRawTag(162, 1);
      output.WriteMessage(PlayerJoined);
    }
    if (msgCase_ == MsgOneofCase.SearchTeam) {
      output.WriteRawTag(170, 1);
      output.WriteMessage(SearchTeam);
    }
    if (msgCase_ == MsgOneofCase.SearchTeamResult) {
      output.WriteRawTag(178, 1);
      output.WriteMessage(SearchTeamResult);
    }
    if (msgCase_ == MsgOneofCase.SearchTeamOk) {
      output.WriteRawTag(186, 1);
      output.WriteMessage(SearchTeamOk);
    }
    if (msgCase_ == MsgOneofCase.LeaveTeam) {
      output.WriteRawTag(194, 1);
      output.WriteMessage(LeaveTeam);
    }
    if (msgCase_ == MsgOneofCase.PlayerLeft) {
      output.WriteRawTag(202, 1);
      output.WriteMessage(PlayerLeft);
    }
    if (msgCase_ == MsgOneofCase.LeaveTeamOk) {
      output.WriteRawTag(210, 1);
      output.WriteMessage(LeaveTeamOk);
    }
    if (msgCase_ == MsgOneofCase.KickPlayer) {
      output.WriteRawTag(218, 1);
      output.WriteMessage(KickPlayer);
    }
    if (msgCase_ == MsgOneofCase.PlayerKicked) {
      output.WriteRawTag(226, 1);
      output.WriteMessage(PlayerKicked);
    }
    if (msgCase_ == MsgOneofCase.KickPlayerOk) {
      output.WriteRawTag(234, 1);
      output.WriteMessage(KickPlayerOk);
    }
    // Field 30 gives (30 << 3) | 2 = 242, which is already above 127. It is written as 242 (low
    // bits 114 plus the continuation bit) followed by 242 >> 7 = 1.
    if (msgCase_ == MsgOneofCase.GetEventHistory) {
      output.WriteRawTag(242, 1);
      output.WriteMessage(GetEventHistory);
    }
    if (msgCase_ == MsgOneofCase.EventHistory) {
      // Field 31 is the last tag whose second byte is 1. (31 << 3) | 2 = 250; the low seven bits,
      // 122, plus the continuation bit give 250, and 250 >> 7 = 1.
      output.WriteRawTag(250, 1);
      output.WriteMessage(EventHistory);
    }
    if (msgCase_ == MsgOneofCase.TeamChat) {
      // The first byte repeats 130 from field 16, so only the second byte tells fields 16 and 32
      // apart. CodedInputStream.ReadTag decodes both bytes, which is why the switch in MergeFrom
      // sees 258 for this field.
      output.WriteRawTag(130, 2);
      output.WriteMessage(TeamChat);
    }
    if (msgCase_ == MsgOneofCase.TeamChatReceived) {
      output.WriteRawTag(138, 2);
      output.WriteMessage(TeamChatReceived);
    }
    if (msgCase_ == MsgOneofCase.GetTeamMember) {
      output.WriteRawTag(146, 2);
      output.WriteMessage(GetTeamMember);
    }
    if (msgCase_ == MsgOneofCase.TeamMemberProfile) {
      output.WriteRawTag(154, 2);
      output.WriteMessage(TeamMemberProfile);
    }
    if (msgCase_ == MsgOneofCase.PromoteMember) {
      output.WriteRawTag(162, 2);
      output.WriteMessage(PromoteMember);
    }
    if (msgCase_ == MsgOneofCase.PlayerStatusChanged) {
      output.WriteRawTag(170, 2);
      output.WriteMessage(PlayerStatusChanged);
    }
    if (msgCase_ == MsgOneofCase.Disband) {
      output.WriteRawTag(178, 2);
      output.WriteMessage(Disband);
    }
    if (msgCase_ == MsgOneofCase.Disbanded) {
      output.WriteRawTag(186, 2);
      output.WriteMessage(Disbanded);
    }
    if (msgCase_ == MsgOneofCase.PromoteMemberOk) {
      output.WriteRawTag(194, 2);
      output.WriteMessage(PromoteMemberOk);
    }
    if (msgCase_ == MsgOneofCase.GetTeamRanking) {
      output.WriteRawTag(202, 2);
      output.WriteMessage(GetTeamRanking);
    }
    if (msgCase_ == MsgOneofCase.TeamRanking) {
      output.WriteRawTag(210, 2);
      output.WriteMessage(TeamRanking);
    }
    if (msgCase_ == MsgOneofCase.GetTeamRankingTable) {
      output.WriteRawTag(218, 2);
      output.WriteMessage(GetTeamRankingTable);
    }
    if (msgCase_ == MsgOneofCase.TeamRankingTable) {
      output.WriteRawTag(226, 2);
      output.WriteMessage(TeamRankingTable);
    }
    if (msgCase_ == MsgOneofCase.GetTeamInfo) {
      output.WriteRawTag(234, 2);
      output.WriteMessage(GetTeamInfo);
    }
    if (msgCase_ == MsgOneofCase.GetTeamInfoResult) {
      output.WriteRawTag(242, 2);
      output.WriteMessage(GetTeamInfoResult);
    }
    if (msgCase_ == MsgOneofCase.MembersOnline) {
      // This is the last field. (47 << 3) | 2 = 378; its low seven bits, 122, plus the
      // continuation bit make 250, and 378 >> 7 = 2.
      output.WriteRawTag(250, 2);
      output.WriteMessage(MembersOnline);
    }
  }

  /// <summary>
  /// Returns the number of bytes WriteTo will produce. It adds the tag length of the active field
  /// to ComputeMessageSize, which covers both the length prefix and the sub-message body. Each
  /// constant 1 or 2 here must equal the number of raw tag bytes WriteTo writes for the same field.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // The size stays 0 when MsgCase is None, which matches the empty output of WriteTo.
    int size = 0;
    if (msgCase_ == MsgOneofCase.SessionStart) {
      // For example, a SessionStart whose own body is 5 bytes gives ComputeMessageSize = 1 length
      // byte + 5 = 6. Adding the 1 tag byte brings the total to 7.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SessionStart);
    }
    if (msgCase_ == MsgOneofCase.Handshake) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Handshake);
    }
    if (msgCase_ == MsgOneofCase.HandshakeAck) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(HandshakeAck);
    }
    if (msgCase_ == MsgOneofCase.SessionReady) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SessionReady);
    }
    if (msgCase_ == MsgOneofCase.RpcError) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(RpcError);
    }
    if (msgCase_ == MsgOneofCase.TeamStatus) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TeamStatus);
    }
    if (msgCase_ == MsgOneofCase.TeamList) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TeamList);
    }
    if (msgCase_ == MsgOneofCase.LoadTeam) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadTeam);
    }
    if (msgCase_ == MsgOneofCase.CreateTeam) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CreateTeam);
    }
    if (msgCase_ == MsgOneofCase.TeamError) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TeamError);
    }
    if (msgCase_ == MsgOneofCase.SetTeamMessage) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetTeamMessage);
    }
    if (msgCase_ == MsgOneofCase.SetTeamMessageOk) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetTeamMessageOk);
    }
    if (msgCase_ == MsgOneofCase.SetTeamEmblem) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetTeamEmblem);
    }
    if (msgCase_ == MsgOneofCase.SetTeamEmblemOk) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetTeamEmblemOk);
    }
    if (msgCase_ == MsgOneofCase.JoinTeam) {
      // Field 15 still costs 1 tag byte, matching the single byte 122 that WriteTo writes for
      // JoinTeam.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(JoinTeam);
    }
    if (msgCase_ == MsgOneofCase.JoinTeamOk) {
      // From field 16 on, the tag costs 2 bytes, matching the raw bytes 130, 1 that WriteTo emits
      // for JoinTeamOk. A 200-byte body also needs a 2-byte length prefix, because 200 is above
      // 127. The total is then 2 + 2 + 200 = 204.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(JoinTeamOk);
    }
    if (msgCase_ == MsgOneofCase.JoinRequest) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(JoinRequest);
    }
    if (msgCase_ == MsgOneofCase.JoinApproval) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(JoinApproval);
    }
    if (msgCase_ == MsgOneofCase.JoinApprovalOk) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(JoinApprovalOk);
    }
    if (msgCase_ == MsgOneofCase.PlayerJoined) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlayerJoined);
    }
    if (msgCase_ == MsgOneofCase.SearchTeam) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SearchTeam);
    }
    if (msgCase_ == MsgOneofCase.SearchTeamResult) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SearchTeamResult);
    }
    if (msgCase_ == MsgOneofCase.SearchTeamOk) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SearchTeamOk);
    }
    if (msgCase_ == MsgOneofCase.LeaveTeam) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(LeaveTeam);
    }
    if (msgCase_ == MsgOneofCase.PlayerLeft) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlayerLeft);
    }
    if (msgCase_ == MsgOneofCase.LeaveTeamOk) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(LeaveTeamOk);
    }
    if (msgCase_ == MsgOneofCase.KickPlayer) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(KickPlayer);
    }
    if (msgCase_ == MsgOneofCase.PlayerKicked) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlayerKicked);
    }
    if (msgCase_ == MsgOneofCase.KickPlayerOk) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(KickPlayerOk);
    }
    if (msgCase_ == MsgOneofCase.GetEventHistory) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetEventHistory);
    }
    if (msgCase_ == MsgOneofCase.EventHistory) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(EventHistory);
    }
    if (msgCase_ == MsgOneofCase.TeamChat) {
      // This is 2 tag bytes again: 258 needs two varint bytes, and any tag up to 16383, which
      // covers fields up to 2047, fits in two.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(TeamChat);
    }
    if (msgCase_ == MsgOneofCase.TeamChatReceived) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(TeamChatReceived);
    }
    if (msgCase_ == MsgOneofCase.GetTeamMember) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetTeamMember);
    }
    if (msgCase_ == MsgOneofCase.TeamMemberProfile) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(TeamMemberProfile);
    }
    if (msgCase_ == MsgOneofCase.PromoteMember) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PromoteMember);
    }
    if (msgCase_ == MsgOneofCase.PlayerStatusChanged) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlayerStatusChanged);
    }
    if (msgCase_ == MsgOneofCase.Disband) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(Disband);
    }
    if (msgCase_ == MsgOneofCase.Disbanded) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(Disbanded);
    }
    if (msgCase_ == MsgOneofCase.PromoteMemberOk) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PromoteMemberOk);
    }
    if (msgCase_ == MsgOneofCase.GetTeamRanking) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetTeamRanking);
    }
    if (msgCase_ == MsgOneofCase.TeamRanking) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(TeamRanking);
    }
    if (msgCase_ == MsgOneofCase.GetTeamRankingTable) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetTeamRankingTable);
    }
    if (msgCase_ == MsgOneofCase.TeamRankingTable) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(TeamRankingTable);
    }
    if (msgCase_ == MsgOneofCase.GetTeamInfo) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetTeamInfo);
    }
    if (msgCase_ == MsgOneofCase.GetTeamInfoResult) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetTeamInfoResult);
    }
    if (msgCase_ == MsgOneofCase.MembersOnline) {
      // The same 2-byte cost applies to field 47. A MembersOnline with an empty body sizes to 2 +
      // 1 = 3 bytes, the 1 being the zero length prefix.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(MembersOnline);
    }
    return size;
  }

  /// <summary>
  /// Copies the active member of other into this message by plain assignment. Whatever member this
  /// message held before is dropped, even if it is of the same kind, rather than merged field by
  /// field. Afterwards both messages refer to the same sub-message object, so a change made through
  /// one is visible through the other.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(RPCMsg other) {
    // A null source is ignored and leaves this message unchanged.
    if (other == null) {
      return;
    }
    // When other.MsgCase is None, no branch matches, so an empty source does not clear this
    // message. Only ClearMsg or a null assignment does that.
    switch (other.MsgCase) {
      case MsgOneofCase.SessionStart:
        // other.SessionStart is non-null here because other's case is SessionStart. The assignment
        // therefore sets this message's case to SessionStart, never to None.
        SessionStart = other.SessionStart;
        break;
      case MsgOneofCase.Handshake:
        Handshake = other.Handshake;
        break;
      case MsgOneofCase.HandshakeAck:
        HandshakeAck = other.HandshakeAck;
        break;
      case MsgOneofCase.SessionReady:
        SessionReady = other.SessionReady;
        break;
      case MsgOneofCase.RpcError:
        RpcError = other.RpcError;
        break;
      case MsgOneofCase.TeamStatus:
        TeamStatus = other.TeamStatus;
        break;
      case MsgOneofCase.TeamList:
        TeamList = other.TeamList;
        break;
      case MsgOneofCase.LoadTeam:
        LoadTeam = other.LoadTeam;
        break;
      case MsgOneofCase.CreateTeam:
        CreateTeam = other.CreateTeam;
        break;
      case MsgOneofCase.TeamError:
        TeamError = other.TeamError;
        break;
      case MsgOneofCase.SetTeamMessage:
        SetTeamMessage = other.SetTeamMessage;
        break;
      case MsgOneofCase.SetTeamMessageOk:
        SetTeamMessageOk = other.SetTeamMessageOk;
        break;
      case MsgOneofCase.SetTeamEmblem:
        SetTeamEmblem = other.SetTeamEmblem;
        break;
      case MsgOneofCase.SetTeamEmblemOk:
        SetTeamEmblemOk = other.SetTeamEmblemOk;
        break;
      case MsgOneofCase.JoinTeam:
        JoinTeam = other.JoinTeam;
        break;
      case MsgOneofCase.JoinTeamOk:
        JoinTeamOk = other.JoinTeamOk;
        break;
      case MsgOneofCase.JoinRequest:
        JoinRequest = other.JoinRequest;
        break;
      case MsgOneofCase.JoinApproval:
        JoinApproval = other.JoinApproval;
        break;
      case MsgOneofCase.JoinApprovalOk:
        JoinApprovalOk = other.JoinApprovalOk;
        break;
      case MsgOneofCase.PlayerJoined:
        PlayerJoined = other.PlayerJoined;
        break;
      case MsgOneofCase.SearchTeam:
        SearchTeam = other.SearchTeam;
        break;
      case MsgOneofCase.SearchTeamResult:
        SearchTeamResult = other.SearchTeamResult;
        break;
      case MsgOneofCase.SearchTeamOk:
        SearchTeamOk = other.SearchTeamOk;
        break;
      case MsgOneofCase.LeaveTeam:
        LeaveTeam = other.LeaveTeam;
        break;
      case MsgOneofCase.PlayerLeft:
        PlayerLeft = other.PlayerLeft;
        break;
      case MsgOneofCase.LeaveTeamOk:
        LeaveTeamOk = other.LeaveTeamOk;
        break;
      case MsgOneofCase.KickPlayer:
        KickPlayer = other.KickPlayer;
        break;
      case MsgOneofCase.PlayerKicked:
        PlayerKicked = other.PlayerKicked;
        break;
      case MsgOneofCase.KickPlayerOk:
        KickPlayerOk = other.KickPlayerOk;
        break;
      case MsgOneofCase.GetEventHistory:
        GetEventHistory = other.GetEventHistory;
        break;
      case MsgOneofCase.EventHistory:
        EventHistory = other.EventHistory;
        break;
      case MsgOneofCase.TeamChat:
        TeamChat = other.TeamChat;
        break;
      case MsgOneofCase.TeamChatReceived:
        TeamChatReceived = other.TeamChatReceived;
        break;
      case MsgOneofCase.GetTeamMember:
        GetTeamMember = other.GetTeamMember;
        break;
      case MsgOneofCase.TeamMemberProfile:
        TeamMemberProfile = other.TeamMemberProfile;
        break;
      case MsgOneofCase.PromoteMember:
        PromoteMember = other.PromoteMember;
        break;
      case MsgOneofCase.PlayerStatusChanged:
        PlayerStatusChanged = other.PlayerStatusChanged;
        break;
      case MsgOneofCase.Disband:
        Disband = other.Disband;
        break;
      case MsgOneofCase.Disbanded:
        Disbanded = other.Disbanded;
        break;
      case MsgOneofCase.PromoteMemberOk:
        PromoteMemberOk = other.PromoteMemberOk;
        break;
      case MsgOneofCase.GetTeamRanking:
        GetTeamRanking = other.GetTeamRanking;
        break;
      case MsgOneofCase.TeamRanking:
        TeamRanking = other.TeamRanking;
        break;
      case MsgOneofCase.GetTeamRankingTable:
        GetTeamRankingTable = other.GetTeamRankingTable;
        break;
      case MsgOneofCase.TeamRankingTable:
        TeamRankingTable = other.TeamRankingTable;
        break;
      case MsgOneofCase.GetTeamInfo:
        GetTeamInfo = other.GetTeamInfo;
        break;
      case MsgOneofCase.GetTeamInfoResult:
        GetTeamInfoResult = other.GetTeamInfoResult;
        break;
      case MsgOneofCase.MembersOnline:
        MembersOnline = other.MembersOnline;
        break;
    }

  }

  /// <summary>
  /// Parses wire bytes into this message. Each recognized tag reads one embedded message and makes
  /// it the active member. When the input holds several different members, the one read last wins
  /// and the earlier ones are lost. A member already held is merged into only when the input
  /// repeats the same field.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    // Holds the decoded tag, which combines the field number and the wire type as (field << 3) |
    // wire type.
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop. It returns the whole decoded
    // varint, so a two-byte tag such as 130, 1 arrives here as the single value 130.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        // Any tag not listed below is skipped and its bytes are discarded. This includes fields
        // numbered above 47 and known numbers sent with a different wire type, such as 8 for field
        // 1 as a varint. Nothing in this class stores skipped fields, so writing the message again
        // does not reproduce them.
        default:
          input.SkipLastField();
          break;
        // Tag 10 is field 1 with wire type 2. Each case in this switch uses the same combined
        // value, (field << 3) | 2, from 10 up to 378.
        case 10: {
          // A new instance is created every time. The object finally stored is therefore never one
          // that another message or caller already holds, even when an existing member is merged
          // in first.
          global::Com.Dorvivo.Minilegend.SessionStart subBuilder = new global::Com.Dorvivo.Minilegend.SessionStart();
          // If the message already holds a SessionStart, for example from an earlier occurrence of
          // field 1 in the same input, that member is merged into the new instance first. The two
          // occurrences then combine instead of the later one replacing the earlier one.
          if (msgCase_ == MsgOneofCase.SessionStart) {
            subBuilder.MergeFrom(SessionStart);
          }
          // ReadMessage reads the length prefix and fills subBuilder from exactly that many bytes.
          // The outer loop is then positioned at the next tag of this message.
          input.ReadMessage(subBuilder);
          // The setter switches msgCase_ to SessionStart, dropping any different member that an
          // earlier tag had set.
          SessionStart = subBuilder;
          break;
        }
        case 18: {
          global::Com.Dorvivo.Minilegend.Handshake subBuilder = new global::Com.Dorvivo.Minilegend.Handshake();
          if (msgCase_ == MsgOneofCase.Handshake) {
            subBuilder.MergeFrom(Handshake);
          }
          input.ReadMessage(subBuilder);
          Handshake = subBuilder;
          break;
        }
        case 26: {
          global::Com.Dorvivo.Minilegend.HandshakeAck subBuilder = new global::Com.Dorvivo.Minilegend.HandshakeAck();
          if (msgCase_ == MsgOneofCase.HandshakeAck) {
            subBuilder.MergeFrom(HandshakeAck);
          }
          input.ReadMessage(subBuilder);
          HandshakeAck = subBuilder;
          break;
        }
        case 34: {
          global::Com.Dorvivo.Minilegend.SessionReady subBuilder = new global::Com.Dorvivo.Minilegend.SessionReady();
          if (msgCase_ == MsgOneofCase.SessionReady) {
            subBuilder.MergeFrom(SessionReady);
          }
          input.ReadMessage(subBuilder);
          SessionReady = subBuilder;
          break;
        }
        case 42: {
          global::Com.Dorvivo.Minilegend.RPCError subBuilder = new global::Com.Dorvivo.Minilegend.RPCError();
          if (msgCase_ == MsgOneofCase.RpcError) {
            subBuilder.MergeFrom(RpcError);
          }
          input.ReadMessage(subBuilder);
          RpcError = subBuilder;
          break;
        }
        case 50: {
          global::Com.Dorvivo.Minilegend.TeamStatus subBuilder = new global::Com.Dorvivo.Minilegend.TeamStatus();
          if (msgCase_ == MsgOneofCase.TeamStatus) {
            subBuilder.MergeFrom(TeamStatus);
          }
          input.ReadMessage(subBuilder);
          TeamStatus = subBuilder;
          break;
        }
        case 58: {
          global::Com.Dorvivo.Minilegend.TeamList subBuilder = new global::Com.Dorvivo.Minilegend.TeamList();
          if (msgCase_ == MsgOneofCase.TeamList) {
            subBuilder.MergeFrom(TeamList);
          }
          input.ReadMessage(subBuilder);
          TeamList = subBuilder;
          break;
        }
        case 66: {
          global::Com.Dorvivo.Minilegend.LoadTeam subBuilder = new global::Com.Dorvivo.Minilegend.LoadTeam();
          if (msgCase_ == MsgOneofCase.LoadTeam) {
            subBuilder.MergeFrom(LoadTeam);
          }
          input.ReadMessage(subBuilder);
          LoadTeam = subBuilder;
          break;
        }
        case 74: {
          global::Com.Dorvivo.Minilegend.CreateTeam subBuilder = new global::Com.Dorvivo.Minilegend.CreateTeam();
          if (msgCase_ == MsgOneofCase.CreateTeam) {
            subBuilder.MergeFrom(CreateTeam);
          }
          input.ReadMessage(subBuilder);
          CreateTeam = subBuilder;
          break;
        }
        case 82: {
          global::Com.Dorvivo.Minilegend.TeamError subBuilder = new global::Com.Dorvivo.Minilegend.TeamError();
          if (msgCase_ == MsgOneofCase.TeamError) {
            subBuilder.MergeFrom(TeamError);
          }
          input.ReadMessage(subBuilder);
          TeamError = subBuilder;
          break;
        }
        case 90: {
          global::Com.Dorvivo.Minilegend.SetTeamMessage subBuilder = new global::Com.Dorvivo.Minilegend.SetTeamMessage();
          if (msgCase_ == MsgOneofCase.SetTeamMessage) {
            subBuilder.MergeFrom(SetTeamMessage);
          }
          input.ReadMessage(subBuilder);
          SetTeamMessage = subBuilder;
          break;
        }
        case 98: {
          global::Com.Dorvivo.Minilegend.SetTeamMessageOK subBuilder = new global::Com.Dorvivo.Minilegend.SetTeamMessageOK();
          if (msgCase_ == MsgOneofCase.SetTeamMessageOk) {
            subBuilder.MergeFrom(SetTeamMessageOk);
          }
          input.ReadMessage(subBuilder);
          SetTeamMessageOk = subBuilder;
          break;
        }
        case 106: {
          global::Com.Dorvivo.Minilegend.SetTeamEmblem subBuilder = new global::Com.Dorvivo.Minilegend.SetTeamEmblem();
          if (msgCase_ == MsgOneofCase.SetTeamEmblem) {
            subBuilder.MergeFrom(SetTeamEmblem);
          }
          input.ReadMessage(subBuilder);
          SetTeamEmblem = subBuilder;
          break;
        }
        case 114: {
          global::Com.Dorvivo.Minilegend.SetTeamEmblemOK subBuilder = new global::Com.Dorvivo.Minilegend.SetTeamEmblemOK();
          if (msgCase_ == MsgOneofCase.SetTeamEmblemOk) {
            subBuilder.MergeFrom(SetTeamEmblemOk);
          }
          input.ReadMessage(subBuilder);
          SetTeamEmblemOk = subBuilder;
          break;
        }
        case 122: {
          global::Com.Dorvivo.Minilegend.JoinTeam subBuilder = new global::Com.Dorvivo.Minilegend.JoinTeam();
          if (msgCase_ == MsgOneofCase.JoinTeam) {
            subBuilder.MergeFrom(JoinTeam);
          }
          input.ReadMessage(subBuilder);
          JoinTeam = subBuilder;
          break;
        }
        // 130 is the decoded tag of field 16, the same value WriteTo splits into the raw bytes
        // 130, 1. It is unrelated to the first raw byte 130 that fields 16 and 32 share on the
        // wire.
        case 130: {
          global::Com.Dorvivo.Minilegend.JoinTeamOK subBuilder = new global::Com.Dorvivo.Minilegend.JoinTeamOK();
          if (msgCase_ == MsgOneofCase.JoinTeamOk) {
            subBuilder.MergeFrom(JoinTeamOk);
          }
          input.ReadMessage(subBuilder);
          JoinTeamOk = subBuilder;
          break;
        }
        case 138: {
          global::Com.Dorvivo.Minilegend.JoinRequest subBuilder = new global::Com.Dorvivo.Minilegend.JoinRequest();
          if (msgCase_ == MsgOneofCase.JoinRequest) {
            subBuilder.MergeFrom(JoinRequest);
          }
          input.ReadMessage(subBuilder);
          JoinRequest = subBuilder;
          break;
        }
        case 146: {
          global::Com.Dorvivo.Minilegend.JoinApproval subBuilder = new global::Com.Dorvivo.Minilegend.JoinApproval();
          if (msgCase_ == MsgOneofCase.JoinApproval) {
            subBuilder.MergeFrom(JoinApproval);
          }
          input.ReadMessage(subBuilder);
          JoinApproval = subBuilder;
          break;
        }
        case 154: {
          global::Com.Dorvivo.Minilegend.JoinApprovalOK subBuilder = new global::Com.Dorvivo.Minilegend.JoinApprovalOK();
          if (msgCase_ == MsgOneofCase.JoinApprovalOk) {
            subBuilder.MergeFrom(JoinApprovalOk);
          }
          input.ReadMessage(subBuilder);
          JoinApprovalOk = subBuilder;
          break;
        }
        case 162: {
          global::Com.Dorvivo.Minilegend.PlayerJoined subBuilder = new global::Com.Dorvivo.Minilegend.PlayerJoined();
          if (msgCase_ == MsgOneofCase.PlayerJoined) {
            subBuilder.MergeFrom(PlayerJoined);
          }
          input.ReadMessage(subBuilder);
          PlayerJoined = subBuilder;
          break;
        }
        case 170: {
          global::Com.Dorvivo.Minilegend.SearchTeam subBuilder = new global::Com.Dorvivo.Minilegend.SearchTeam();
          if (msgCase_ == MsgOneofCase.SearchTeam) {
            subBuilder.MergeFrom(SearchTeam);
          }
          input.ReadMessage(subBuilder);
          SearchTeam = subBuilder;
          break;
        }
        case 178: {
          global::Com.Dorvivo.Minilegend.SearchTeamResult subBuilder = new global::Com.Dorvivo.Minilegend.SearchTeamResult();
          if (msgCase_ == MsgOneofCase.SearchTeamResult) {
            subBuilder.MergeFrom(SearchTeamResult);
          }
          input.ReadMessage(subBuilder);
          SearchTeamResult = subBuilder;
          break;
        }
        case 186: {
          global::Com.Dorvivo.Minilegend.SearchTeamOK subBuilder = new global::Com.Dorvivo.Minilegend.SearchTeamOK();
          if (msgCase_ == MsgOneofCase.SearchTeamOk) {
            subBuilder.MergeFrom(SearchTeamOk);
          }
          input.ReadMessage(subBuilder);
          SearchTeamOk = subBuilder;
          break;
        }
        case 194: {
          global::Com.Dorvivo.Minilegend.LeaveTeam subBuilder = new global::Com.Dorvivo.Minilegend.LeaveTeam();
          if (msgCase_ == MsgOneofCase.LeaveTeam) {
            subBuilder.MergeFrom(LeaveTeam);
          }
          input.ReadMessage(subBuilder);
          LeaveTeam = subBuilder;
          break;
        }
        case 202: {
          global::Com.Dorvivo.Minilegend.PlayerLeft subBuilder = new global::Com.Dorvivo.Minilegend.PlayerLeft();
          if (msgCase_ == MsgOneofCase.PlayerLeft) {
            subBuilder.MergeFrom(PlayerLeft);
          }
          input.ReadMessage(subBuilder);
          PlayerLeft = subBuilder;
          break;
        }
        case 210: {
          global::Com.Dorvivo.Minilegend.LeaveTeamOK subBuilder = new global::Com.Dorvivo.Minilegend.LeaveTeamOK();
          if (msgCase_ == MsgOneofCase.LeaveTeamOk) {
            subBuilder.MergeFrom(LeaveTeamOk);
          }
          input.ReadMessage(subBuilder);
          LeaveTeamOk = subBuilder;
          break;
        }
        case 218: {
          global::Com.Dorvivo.Minilegend.KickPlayer subBuilder = new global::Com.Dorvivo.Minilegend.KickPlayer();
          if (msgCase_ == MsgOneofCase.KickPlayer) {
            subBuilder.MergeFrom(KickPlayer);
          }
          input.ReadMessage(subBuilder);
          KickPlayer = subBuilder;
          break;
        }
        case 226: {
          global::Com.Dorvivo.Minilegend.PlayerKicked subBuilder = new global::Com.Dorvivo.Minilegend.PlayerKicked();
          if (msgCase_ == MsgOneofCase.PlayerKicked) {
            subBuilder.MergeFrom(PlayerKicked);
          }
          input.ReadMessage(subBuilder);
          PlayerKicked = subBuilder;
          break;
        }
        case 234: {
          global::Com.Dorvivo.Minilegend.KickPlayerOK subBuilder = new global::Com.Dorvivo.Minilegend.KickPlayerOK();
          if (msgCase_ == MsgOneofCase.KickPlayerOk) {
            subBuilder.MergeFrom(KickPlayerOk);
          }
          input.ReadMessage(subBuilder);
          KickPlayerOk = subBuilder;
          break;
        }
        // 242 is the decoded tag of field 30, written on the wire as the raw bytes 242, 1.
        case 242: {
          global::Com.Dorvivo.Minilegend.GetEventHistory subBuilder = new global::Com.Dorvivo.Minilegend.GetEventHistory();
          if (msgCase_ == MsgOneofCase.GetEventHistory) {
            subBuilder.MergeFrom(GetEventHistory);
          }
          input.ReadMessage(subBuilder);
          GetEventHistory = subBuilder;
          break;
        }
        // 250 is the whole decoded tag of field 31 here. In WriteTo, 250 is only the first raw
        // byte for field 31 (250, 1) and for field 47 (250, 2).
        case 250: {
          global::Com.Dorvivo.Minilegend.EventHistory subBuilder = new global::Com.Dorvivo.Minilegend.EventHistory();
          if (msgCase_ == MsgOneofCase.EventHistory) {
            subBuilder.MergeFrom(EventHistory);
          }
          input.ReadMessage(subBuilder);
          EventHistory = subBuilder;
          break;
        }
        // 258 = (32 << 3) | 2, the decoded form of the raw bytes 130, 2 written for TeamChat.
        case 258: {
          global::Com.Dorvivo.Minilegend.TeamChat subBuilder = new global::Com.Dorvivo.Minilegend.TeamChat();
          if (msgCase_ == MsgOneofCase.TeamChat) {
            subBuilder.MergeFrom(TeamChat);
          }
          input.ReadMessage(subBuilder);
          TeamChat = subBuilder;
          break;
        }
        case 266: {
          global::Com.Dorvivo.Minilegend.TeamChatReceived subBuilder = new global::Com.Dorvivo.Minilegend.TeamChatReceived();
          if (msgCase_ == MsgOneofCase.TeamChatReceived) {
            subBuilder.MergeFrom(TeamChatReceived);
          }
          input.ReadMessage(subBuilder);
          TeamChatReceived = subBuilder;
          break;
        }
        case 274: {
          global::Com.Dorvivo.Minilegend.GetTeamMember subBuilder = new global::Com.Dorvivo.Minilegend.GetTeamMember();
          if (msgCase_ == MsgOneofCase.GetTeamMember) {
            subBuilder.MergeFrom(GetTeamMember);
          }
          input.ReadMessage(subBuilder);
          GetTeamMember = subBuilder;
          break;
        }
        case 282: {
          global::Com.Dorvivo.Minilegend.TeamMemberProfile subBuilder = new global::Com.Dorvivo.Minilegend.TeamMemberProfile();
          if (msgCase_ == MsgOneofCase.TeamMemberProfile) {
            subBuilder.MergeFrom(TeamMemberProfile);
          }
          input.ReadMessage(subBuilder);
          TeamMemberProfile = subBuilder;
          break;
        }
        case 290: {
          global::Com.Dorvivo.Minilegend.PromoteMember subBuilder = new global::Com.Dorvivo.Minilegend.PromoteMember();
          if (msgCase_ == MsgOneofCase.PromoteMember) {
            subBuilder.MergeFrom(PromoteMember);
          }
          input.ReadMessage(subBuilder);
          PromoteMember = subBuilder;
          break;
        }
        case 298: {
          global::Com.Dorvivo.Minilegend.PlayerStatusChanged subBuilder = new global::Com.Dorvivo.Minilegend.PlayerStatusChanged();
          if (msgCase_ == MsgOneofCase.PlayerStatusChanged) {
            subBuilder.MergeFrom(PlayerStatusChanged);
          }
          input.ReadMessage(subBuilder);
          PlayerStatusChanged = subBuilder;
          break;
        }
        case 306: {
          global::Com.Dorvivo.Minilegend.Disband subBuilder = new global::Com.Dorvivo.Minilegend.Disband();
          if (msgCase_ == MsgOneofCase.Disband) {
            subBuilder.MergeFrom(Disband);
          }
          input.ReadMessage(subBuilder);
          Disband = subBuilder;
          break;
        }
        case 314: {
          global::Com.Dorvivo.Minilegend.Disbanded subBuilder = new global::Com.Dorvivo.Minilegend.Disbanded();
          if (msgCase_ == MsgOneofCase.Disbanded) {
            subBuilder.MergeFrom(Disbanded);
          }
          input.ReadMessage(subBuilder);
          Disbanded = subBuilder;
          break;
        }
        case 322: {
          global::Com.Dorvivo.Minilegend.PromoteMemberOK subBuilder = new global::Com.Dorvivo.Minilegend.PromoteMemberOK();
          if (msgCase_ == MsgOneofCase.PromoteMemberOk) {
            subBuilder.MergeFrom(PromoteMemberOk);
          }
          input.ReadMessage(subBuilder);
          PromoteMemberOk = subBuilder;
          break;
        }
        case 330: {
          global::Com.Dorvivo.Minilegend.GetTeamRanking subBuilder = new global::Com.Dorvivo.Minilegend.GetTeamRanking();
          if (msgCase_ == MsgOneofCase.GetTeamRanking) {
            subBuilder.MergeFrom(GetTeamRanking);
          }
          input.ReadMessage(subBuilder);
          GetTeamRanking = subBuilder;
          break;
        }
        case 338: {
          global::Com.Dorvivo.Minilegend.TeamRanking subBuilder = new global::Com.Dorvivo.Minilegend.TeamRanking();
          if (msgCase_ == MsgOneofCase.TeamRanking) {
            subBuilder.MergeFrom(TeamRanking);
          }
          input.ReadMessage(subBuilder);
          TeamRanking = subBuilder;
          break;
        }
        case 346: {
          global::Com.Dorvivo.Minilegend.GetTeamRankingTable subBuilder = new global::Com.Dorvivo.Minilegend.GetTeamRankingTable();
          if (msgCase_ == MsgOneofCase.GetTeamRankingTable) {
            subBuilder.MergeFrom(GetTeamRankingTable);
          }
          input.ReadMessage(subBuilder);
          GetTeamRankingTable = subBuilder;
          break;
        }
        case 354: {
          global::Com.Dorvivo.Minilegend.TeamRankingTable subBuilder = new global::Com.Dorvivo.Minilegend.TeamRankingTable();
          if (msgCase_ == MsgOneofCase.TeamRankingTable) {
            subBuilder.MergeFrom(TeamRankingTable);
          }
          input.ReadMessage(subBuilder);
          TeamRankingTable = subBuilder;
          break;
        }
        case 362: {
          global::Com.Dorvivo.Minilegend.GetTeamInfo subBuilder = new global::Com.Dorvivo.Minilegend.GetTeamInfo();
          if (msgCase_ == MsgOneofCase.GetTeamInfo) {
            subBuilder.MergeFrom(GetTeamInfo);
          }
          input.ReadMessage(subBuilder);
          GetTeamInfo = subBuilder;
          break;
        }
        case 370: {
          global::Com.Dorvivo.Minilegend.GetTeamInfoResult subBuilder = new global::Com.Dorvivo.Minilegend.GetTeamInfoResult();
          if (msgCase_ == MsgOneofCase.GetTeamInfoResult) {
            subBuilder.MergeFrom(GetTeamInfoResult);
          }
          input.ReadMessage(subBuilder);
          GetTeamInfoResult = subBuilder;
          break;
        }
        // 378 = (47 << 3) | 2, decoded from the raw bytes 250, 2. It is the highest tag this
        // switch recognizes, so any embedded-message field from 48 on goes to the default branch
        // and is skipped.
        case 378: {
          global::Com.Dorvivo.Minilegend.MembersOnline subBuilder = new global::Com.Dorvivo.Minilegend.MembersOnline();
          if (msgCase_ == MsgOneofCase.MembersOnline) {
            subBuilder.MergeFrom(MembersOnline);
          }
          input.ReadMessage(subBuilder);
          MembersOnline = subBuilder;
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
