/*
 * Keeps a single player object alive across scene loads, loads its PlayerData on Awake and saves
 * it when that instance is destroyed. Other code reads and changes the balance through the static
 * GetBalance and ChangeBalance delegates, which only the live instance subscribes to.
 */
using UnityEngine;

namespace Scrpts.Game_Level
{
    public class Player : MonoBehaviour
    {
        public delegate uint GetBalnceMessage();
        public delegate bool ChangeBalanceMessage(int value);

        /// <summary>
        /// These static delegates have a target only while a Player instance is subscribed to them.
        /// </summary>
        public static GetBalnceMessage GetBalance;
        public static ChangeBalanceMessage ChangeBalance;


        public static Player Instance;
        public PlayerData Data;


        private void Awake()
        {
            // A second Player destroys itself, so Instance keeps referring to the first one.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            Instance = this;

            Data = new PlayerData();
            PlayerHandler.ReadData(Data, out Data);

            ChangeBalance += OnChangeBalance;
            GetBalance += OnGetBalance;
        }

        private void OnDestroy()
        {
            // A destroyed duplicate never subscribed, so only the live instance clears Instance,
            // unsubscribes and saves.
            if (Instance != this)
                return;

            Instance = null;
            GetBalance -= OnGetBalance;
            ChangeBalance -= OnChangeBalance;

            PlayerHandler.SaveData(Data);
        }


        uint OnGetBalance()
        {
            if(Data != null) 
            { 
                return Data.Balance; 
            }

            return 0;
        }

        /// <summary>
        /// Adds value through int and parses the result as uint, which rejects negatives. Balance
        /// 100 with value -30 gives 70 and true; with value -150 the sum is -50, so the method
        /// returns false and the balance stays 100.
        /// </summary>
        bool OnChangeBalance(int value)
        {
            if (Data == null)
            {
                return false;
            }

            if (!uint.TryParse(((int)Data.Balance + value).ToString(), out uint newBalance))
            {
                return false;
            }

            Data.Balance = newBalance;
            return true;
        }
    }
}
