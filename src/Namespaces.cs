// Namespaces of the game that only using directives name.
namespace New.PBMessage { }
namespace New.DataCenter { }
namespace New.Proto { }
namespace Happy_Game { }
namespace Happy_DDF { }
namespace Common.Panel { }
namespace Common.Share { }
namespace BY { }
namespace DownLoad { }
namespace DataCenter { }
namespace DispatcherCenter { }
namespace Happy_BuYu.ModuleMgr { }
namespace Happy_BuYu.data { }
namespace Happy_BuYu.Ui { }
namespace HappyBuyu.Common { }
namespace HappyBuyu.Common.Util { }
