// The studio's own namespaces that files import; nothing in them is used here.
namespace QuareRo.Utils { }
namespace Commons.Dynamics.Utils { }
namespace TDataAccess { }
namespace PlayerProgression { }
namespace BackToMyself.Analytics { }
