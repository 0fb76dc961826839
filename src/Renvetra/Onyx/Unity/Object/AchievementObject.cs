/*
 * Serializable achievement record. LoadData fills Name and Description from fixed formats around
 * Id (Id achievement-0 gives Name Ach-achievement-0), sets a fixed image URL and Progress 50, and
 * reports true synchronously without any request. SendProgress sends nothing and only reports
 * true.
 */
using System;

namespace Renvetra.Onyx.Unity.Object
{
    [System.Serializable]
    public class AchievementObject
    {
        public string Id;
        public string Name;
        public string Description;
        public string ImageUrl;
        public long Progress;

        public AchievementObject()
        {

        }

        public void LoadData(Action<bool> callback)
        {
            Name = string.Format("Ach-{0}", Id);
            Description = string.Format("DescAch-{0}", Id);
            ImageUrl = "https://cdn.example/achievement/achievement.png";
            Progress = 50;

            if (callback != null)
            {
                callback(true);
            }
        }

        public void SendProgress(float progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
