using System;

namespace ViewMaker.Core
{
    [Flags]
    public enum LayoutGenerateFlag
    {
        None = 0,
        Provider = 0x0001, //include Provider, does NOT include static Provider.
        StaticProvider = 0x0002, //include Static Provider
        LayoutData = 0x0004, //include Enum and LayoutData
        TypeInfo = 0x0008,
        SkipLoadError = 0x1000, //load error child ignored.
        All = 0xFFFF,
        WithoutName = 0x00010000,
    }
}
