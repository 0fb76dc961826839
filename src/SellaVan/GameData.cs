/*
 * Holds one static score in an ObscuredLong; the LoadData and SaveData calls perform no work.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace SellaVan
{
    public class GameData
    {
        public static ObscuredLong Score;

        public static void LoadData()
        {
        }

        public static void SaveData()
        {
        }
    }
}
