// Namespaces that files import (IndexForm, Program, SysMenuForm, AdjustmentPictureForm) but take no type from.
namespace Bapall { }
namespace Enitity { }
namespace SimsTalk.DataEntity { }
namespace SimsTalkBa.Model { }
namespace SocketCommunication.Common { }
namespace SocketCommunication.Model { }
namespace Bll.Model { }
