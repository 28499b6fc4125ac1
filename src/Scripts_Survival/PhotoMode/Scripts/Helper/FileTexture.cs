/*
 * Writes textures to disk as JPG or PNG and loads image files back as sprites. Saving is static,
 * while loading needs an instance because it runs as a coroutine on this component and hands the
 * sprite to a callback once done. Names default to a timestamp pattern under the persistent data
 * path. Save errors are logged and returned as an empty string instead of being thrown.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;


namespace Survival.PhotoMode.Helper
{
    public class FileTexture : MonoBehaviour
    {
        private const string _fileFormat = "raft_{0}";

        public static string SaveToJpg(Texture2D texture, string name = "", string path = "")
        {
            // Quality 95 on Unity's 1 to 100 scale.
            var bytes = texture.EncodeToJPG(95);
            var file = Save(bytes, "jpg", name, path);
            return file;
        }
        
        public static string SaveToPng(Texture2D texture, string name = "", string path = "")
        {
            var bytes = texture.EncodeToPNG();
            var file = Save(bytes, "png", name, path);
            return file;
        }

        private static string Save(byte[] bytes, string extension, string name = "", string path = "")
        {
            try
            {
                var file = GetFileName(extension, name, path);
                // Any existing file at the path is overwritten; write errors such as a missing
                // directory land in the catch.
                File.WriteAllBytes(file, bytes);
                return file;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[FileTexture]| Save \n{0}", e.Message);
                return string.Empty;
            }
        }

        public void LoadImage(string file, Action<Sprite> onLoad)
        {
            StartCoroutine(LoadImages(file, onLoad));
        }

        public static void DeleteFile(string file)
        {
            if (File.Exists(file)) File.Delete(file);
        }

        private static IEnumerator LoadImages(string file, Action<Sprite> onLoad)
        {
            var www = new WWW ("file://" + file);
            // Yielding the WWW suspends the coroutine until the file has been read, so texture is
            // only touched after loading.
            yield return www;

            var texture = www.texture;
            // Uses the full texture with a centered pivot.
            var sprite = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), Vector2.one * 0.5f);
            onLoad.Invoke(sprite);
        }

        private static string GetFileName(string extension, string name = "", string path = "")
        {
            // The timestamp has one-second resolution, so two default-named saves within the same
            // second share a name and the later one replaces the earlier.
            var filename = name != string.Empty ? name : string.Format(_fileFormat, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
            var fullPath = path != string.Empty ? path : Application.persistentDataPath;
            // Joined with forward slashes, e.g. name "raft" with no path gives
            // "<persistentDataPath>/raft.jpg".
            return string.Format("{0}/{1}.{2}", fullPath, filename, extension);
        }
    }
}
