/*
 * Describes one cross-promoted game and owns its icon and banner textures. Both start as copies of
 * loading placeholders from Resources and are overwritten in place when TextureLoader delivers the
 * downloaded images. Because these Texture2D objects are never reassigned after construction, any
 * UI already holding IconTexture or BannerTexture shows the download without being updated.
 * IsIconReady and IsBannerReady turn true once the matching callback has run.
 */
using System;
using UnityEngine;

namespace SellaVan.MoreGames
{
    [Serializable]
    public class MoreGameData
    {
        private string _title;
        private string _description;
        private string _packageName;
        private string _gameId;
        private string _marketUrl;
        private string _iconUrl;
        private string _bannerUrl;
        private Texture2D _iconTexture;
        private Texture2D _bannerTexture;

        private bool _isIconReady;
        private bool _isBannerReady;

        public MoreGameData(string title, string description, string packageName, string gameId, string iconUrl, string bannerUrl)
        {
            _title              = title;
            _description        = description;
            _packageName        = packageName;
            _gameId             = gameId;
            // The store link is the market details scheme with gameId appended, not packageName.
            _marketUrl          = "market://details?id=" + _gameId;
            _iconUrl            = iconUrl;
            _bannerUrl          = bannerUrl;

            _isIconReady    = false;
            _isBannerReady  = false;

            // The placeholders are copied into new textures so that writing downloaded pixels
            // later cannot alter the shared Resources assets; GetPixels32 needs them imported as
            // readable, and a missing asset leaves initialIcon null so this line throws.
            Texture2D initialIcon = Resources.Load<Texture2D>("more_games_icon_loading");
            _iconTexture = new Texture2D(initialIcon.width, initialIcon.height);
            _iconTexture.SetPixels32(initialIcon.GetPixels32());
            _iconTexture.Apply();

            Texture2D initialBanner = Resources.Load<Texture2D>("more_games_banner_loading");
            _bannerTexture = new Texture2D(initialBanner.width, initialBanner.height);
            _bannerTexture.SetPixels32(initialBanner.GetPixels32());
            _bannerTexture.Apply();

            // Loading starts only after both placeholder textures exist, because the fetch
            // callbacks write into them.
            GetTexture();
        }

        public string Title
        {
            get
            {
                return _title;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public string PackageName
        {
            get
            {
                return _packageName;
            }
        }

        public string GameId
        {
            get
            {
                return _gameId;
            }
        }

        public string MarketUrl
        {
            get
            {
                return _marketUrl;
            }
        }

        public string IconUrl
        {
            get
            {
                return _iconUrl;
            }
        }

        public string BannerUrl
        {
            get
            {
                return _bannerUrl;
            }
        }

        public Texture2D IconTexture
        {
            get
            {
                return _iconTexture;
            }
        }

        public Texture2D BannerTexture
        {
            get
            {
                return _bannerTexture;
            }
        }

        public bool IsIconReady
        {
            get
            {
                return _isIconReady;
            }
        }

        public bool IsBannerReady
        {
            get
            {
                return _isBannerReady;
            }
        }

        private void GetTexture()
        {
            TextureLoader.LoadTexture(_iconUrl, OnIconFetched);
            TextureLoader.LoadTexture(_bannerUrl, OnBannerFetched);
        }

        private void OnIconFetched(Texture2D texture)
        {
            // Resize changes the existing texture's size so the downloaded pixels fit it exactly;
            // Apply then uploads the new pixels.
            if (_iconTexture.width != texture.width || _iconTexture.height != texture.height)
            {
                _iconTexture.Resize(texture.width, texture.height);
            }
            _iconTexture.SetPixels32(texture.GetPixels32());
            _iconTexture.Apply();
            // A failed download still reaches here with the fetcher's blank 100 by 100 texture, so
            // the ready flag means the callback ran, not that the image is real.
            _isIconReady = true;
        }

        private void OnBannerFetched(Texture2D texture)
        {
            if (_bannerTexture.width != texture.width || _bannerTexture.height != texture.height)
            {
                _bannerTexture.Resize(texture.width, texture.height);
            }
            _bannerTexture.SetPixels32(texture.GetPixels32());
            _bannerTexture.Apply();
            _isBannerReady = true;
        }
    }
}
