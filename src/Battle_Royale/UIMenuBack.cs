/*
 * Back-button panel that exposes its serialized back button through a read-only property, so other
 * UI code can subscribe to it.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMenuBack : BaseUI
    {
        //==========
        // VARIABLES
        //==========

        [SerializeField] ButtonAdvanced btnBack = null;
        
        public ButtonAdvanced BtnBack
        {
            get { return btnBack; }
        }

        //==========
        // INITS
        //==========

        void Awake()
        {
            
        }
    }
}
