/*
 * Three depth computation scopes; OnlyTreeBillboards holds zero and is the default.
 */
namespace VolumetricFogAndMist
{
    public enum COMPUTE_DEPTH_SCOPE
    {
        OnlyTreeBillboards,
        EverythingInLayer,
        TreeBillboardsAndTransparentObjects
    }
}
