/*
 * Exposes the root node, hierarchy dumps as string-keyed dictionaries, and port size as floats.
 */
using System.Collections.Generic;

namespace Poco
{
    public interface IDumper
    {
        AbstractNode getRoot();
        Dictionary<string, object> dumpHierarchy();
        Dictionary<string, object> dumpHierarchy(bool onlyVisibleNode);
        List<float> getPortSize();
    }
}
