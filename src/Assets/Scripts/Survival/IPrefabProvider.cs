/*
 * Single lookup returning a Unity GameObject for a given string uid.
 */
using UnityEngine;

namespace Survival
{
    public interface IPrefabProvider
    {
        GameObject Get(string uid);
    }
}
