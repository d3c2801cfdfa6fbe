// Stand-in for packages this project names only in using lines: empty namespace declarations.
namespace DarkTonic.MasterAudio { }
namespace Prime31 { }
namespace BehaviorDesigner.Runtime.Tasks { }
namespace Practical.Pedestrian { }
namespace UnityStandardAssets.Utility { }
namespace UnityStandardAssets.Vehicles.Car { }
