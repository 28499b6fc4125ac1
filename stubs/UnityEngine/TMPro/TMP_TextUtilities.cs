// Stand-in for TMPro.TMP_TextUtilities (TextMesh Pro): FindIntersectingLink lays the visible characters out evenly on one
// line across the text's rect and returns the link under the point, or -1.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The camera argument is ignored and the position is compared with the world corners
        /// directly, whereas TextMesh Pro turns the screen point into the rect's plane through the
        /// camera.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text == null || text.rectTransform == null)
            {
                return -1;
            }
            var info = text.textInfo;
            if (info.linkCount == 0 || info.characterCount == 0)
            {
                return -1;
            }
            var corners = new Vector3[4];
            text.rectTransform.GetWorldCorners(corners);
            var width = corners[2].x - corners[0].x;
            if (width <= 0f || position.x < corners[0].x || position.x > corners[2].x || position.y < corners[0].y || position.y > corners[2].y)
            {
                return -1;
            }
            var character = Mathf.Min(info.characterCount - 1, (int)((position.x - corners[0].x) / width * info.characterCount));
            for (var i = 0; i < info.linkCount; i++)
            {
                var link = info.linkInfo[i];
                if (character >= link.linkTextfirstCharacterIndex && character < link.linkTextfirstCharacterIndex + link.linkTextLength)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
