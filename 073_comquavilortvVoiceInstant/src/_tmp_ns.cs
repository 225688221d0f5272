namespace Tizen.TV.Log { class Tmp1 {} }
namespace Tizen.TV.Logger { class Tmp1 {} }
namespace Tizen.TV.Network.TVConnection { class Tmp1 {} }
namespace Tizen.Multimedia.Vision { class Tmp1 {} }
namespace Tizen.TV.Device.Terms { class Tmp1 {} }
namespace Tizen.TV.FLUX.Template { class Tmp1 {} }
namespace Tizen.TV.FLUX.Showcase { class Tmp1 {} }
namespace com.quavilor.tv.VoiceInstant.Common { class TextConfig {} class CommonEnum {} }
namespace com.quavilor.tv.VoiceInstant.Command { class Tmp1 {} }
namespace com.quavilor.tv.VoiceInstant.Analyzer { class Tmp1 {} }
namespace VoiceInstant.Resources.Strings { class Tmp1 {} }
namespace Tizen.Applications.MessagePort { class Tmp1 {} }
namespace Tizen.TV.VAPolicy { class Tmp1 {} }
