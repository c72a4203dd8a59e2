/*
 * Form bound to the scene object Form_drawbadge. Its create and show-state hooks and its Start and
 * Update methods contain no work of their own.
 */
using UnityEngine;
using Game;


	public class CUI_DrawbadgeForm : CBaseForm
	{
        public CUI_DrawbadgeForm()
        {

        }

        public override string MyObjName
        {
            get
            {
                return "Form_drawbadge";
            }
        }
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		#region Init

		public override void OnCreateDo()
		{
			// m_oShow uses Unity's bool conversion, which is false for null or destroyed objects.
			if( !m_oShow ) return ;
		}

		#endregion


        public override void OnShowStateChange()
        {
			if(Visible)
			{
			}
        }
	}
