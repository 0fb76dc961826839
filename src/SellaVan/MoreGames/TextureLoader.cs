/*
 * Limits texture downloads to three TextureFetcher objects at a time, queueing further requests in
 * arrival order and starting them as running fetchers are destroyed. On first use it also prunes
 * old files from the persistent data folder. _fetchers and _fetcherCount track the running
 * fetchers and change together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

namespace SellaVan.MoreGames
{
    public class TextureLoader
    {
        private const int MAX_LOADER = 3;

        private static List<TextureFetcher> _fetchers = new List<TextureFetcher>();
        private static int _fetcherCount = 0;

        private static bool _initialized = false;
        private static int _totalExpiredDays = 14;

        /// <summary>
        /// The URL and callback queues are filled and emptied in lockstep, so the nth URL always
        /// pairs with the nth callback.
        /// </summary>
        private static Queue<string> _queuedUrl = new Queue<string>();
        private static Queue<Action<Texture2D>> _queuedOnLoadDone = new Queue<Action<Texture2D>>();

        private static void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;

                // Every file directly in persistentDataPath is checked by creation time, not only
                // cached images.
                string[] paths = Directory.GetFiles(Application.persistentDataPath);
                for (int i = 0; i < paths.Length; i++)
                {
                    TimeSpan fileAge = (DateTime.Now - File.GetCreationTime(paths[i]));
                    Debug.Log("Examining local file " + paths[i] + " (" + fileAge.Days + ")");
                    // Days counts whole days, so a file aged 14 days 23 hours is kept and one aged
                    // 15 days is deleted.
                    if (fileAge.Days > _totalExpiredDays)
                    {
                        Debug.Log("Delete local file " + paths[i] + " (to old)");
                        File.Delete(paths[i]);
                    }
                }
            }
        }

        public static void LoadTexture(string url, Action<Texture2D> OnLoadDone)
        {
            Initialize();

            if (_fetcherCount >= MAX_LOADER)
            {
                Debug.Log("Fetcher limit exceed. Queueing loader " + url);
                _queuedUrl.Enqueue(url);
                _queuedOnLoadDone.Enqueue(OnLoadDone);
            }
            else
            {
                CreateFetcher(url, OnLoadDone);
            }
        }
        
        private static void CreateFetcher(string url, Action<Texture2D> OnLoadDone)
        {
            GameObject textureGameObject = new GameObject("Texture Fetcher [temp]");
            TextureFetcher fetcher = textureGameObject.AddComponent<TextureFetcher>();
            fetcher.Url = url;
            fetcher.OnLoadDone = OnLoadDone;
            _fetchers.Add(fetcher);
            _fetcherCount++;
        }

        public static void ReturnFetcher(TextureFetcher fetcher)
        {
            Debug.Log("ReturnFetcher " + fetcher.Url);
            // Only a fetcher still in the list frees a slot, so a repeated return cannot drive the
            // count down twice.
            if (_fetchers.Contains(fetcher))
            {
                _fetchers.Remove(fetcher);
                _fetcherCount--;
                // For example, with five requests three fetchers run and two wait; when one
                // finishes the count drops to two and the oldest queued URL starts.
                while (_fetcherCount < MAX_LOADER && _queuedUrl.Count > 0)
                {
                    Debug.Log("Dequeueing loader");
                    CreateFetcher(_queuedUrl.Dequeue(), _queuedOnLoadDone.Dequeue());
                }
            }
        }
    }
}
