using UnityEngine;

namespace Acme.Helpers
{
    // Marks a [Flags] enum field to be drawn as a list of check boxes in the editor.
    public class EnumFlagsListAttribute : PropertyAttribute
    {
    }
}
