/*
 * Lazily created singleton with no state of its own. The private constructor stores itself in the
 * static field, which getInstance then returns.
 */
using UnityEngine;

namespace SelbeRio.Interface.Android
{
    public class StoreEventHelper
    {
        private static StoreEventHelper instance;

        private StoreEventHelper()
        {
            instance = this;
        }

        public static StoreEventHelper getInstance()
        {
            if(instance == null)
            {
                new StoreEventHelper();
            }
            return instance;
        }
    }
}
