/*
 * Fetches one image for TextureLoader and caches it on disk under a name derived from the URL's
 * MD5 hash. It then hands the image to OnLoadDone and destroys its own GameObject, which returns
 * its slot to the loader. Url and OnLoadDone must be set before Start runs, as TextureLoader does
 * right after AddComponent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

namespace SellaVan.MoreGames
{
    public class TextureFetcher : MonoBehaviour
    {
        public Action<Texture2D> OnLoadDone;
        public string Url;

        public string LocalPath;
        public Texture2D FetchedTexture;

        // Use this for initialization
        void Start()
        {
            var md5 = System.Security.Cryptography.MD5.Create();

            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(Url);
            byte[] hash = md5.ComputeHash(inputBytes);

            LocalPath = Application.persistentDataPath + "/" + ByteToString(hash) + ".png";

            if (File.Exists(LocalPath))
            {
                StartCoroutine(LoadFromLocal());
            }
            else
            {
                StartCoroutine(LoadFromNetwork());
            }
        }

        private string ByteToString(byte[] buff)
        {
            string sbinary = "";
            // Each byte becomes two uppercase hex digits, so bytes 0x0A and 0xFF give 0AFF, and a
            // 16-byte MD5 gives 32 characters.
            for (int i = 0; i < buff.Length; i++)
                sbinary += buff[i].ToString("X2"); // hex format
            return (sbinary);
        }

        IEnumerator LoadFromLocal()
        {
            Debug.Log("Load texture from local for (" + Url + ")");
            FetchedTexture = new Texture2D(2, 2);
            // LoadImage resizes the 2 by 2 texture to the file's image size.
            FetchedTexture.LoadImage(File.ReadAllBytes(LocalPath));
            yield return null;
            OnDone();
        }

        IEnumerator LoadFromNetwork()
        {
            Debug.Log("Load texture from network for (" + Url + ")");

            WWW request = new WWW(Url);

            yield return request;

            if (request.error == null || request.error.Length == 0)
            {
                FetchedTexture = request.texture;
                // Only successful downloads are cached at LocalPath, so a failed URL is tried from
                // the network again next time.
                File.WriteAllBytes(LocalPath, FetchedTexture.EncodeToPNG());
            }
            else
            {
                Debug.LogError("Error fetching image from network: " + request.error);
                FetchedTexture = new Texture2D(100, 100);
                File.WriteAllBytes(Application.persistentDataPath + "/error_image.png", FetchedTexture.EncodeToPNG());
            }

            OnDone();
        }

        private void OnDone()
        {
            OnLoadDone(FetchedTexture);
            // Destroying the GameObject triggers OnDestroy, which frees the loader slot and may
            // start a queued fetch.
            Destroy(this.gameObject);
        }

        private void OnDestroy()
        {
            TextureLoader.ReturnFetcher(this);
        }
    }
}
