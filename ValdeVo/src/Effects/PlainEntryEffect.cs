/*
 * Declares two Xamarin.Forms routing effects that resolve by ID to platform effects named
 * "PlainEntryEffect" and "ClearEntryEffect" in the resolution group "PlainEntryGroup". If a
 * platform has no effect registered under that ID, the effect does nothing there.
 */
using Xamarin.Forms;

namespace ValdeVo.Effects
{
    public class PlainEntry : RoutingEffect
    {
        public PlainEntry() : base("PlainEntryGroup.PlainEntryEffect")
        {
        }
    }

    public class ClearEntry : RoutingEffect
    {
        public ClearEntry() : base("PlainEntryGroup.ClearEntryEffect")
        {
        }
    }
}
