/*
 * Stores an integer shrink value and a Vector2 point; Init sets the shrink and zeroes the point.
 */
using UnityEngine;

namespace Game.Utility{
    public class CMoveAdj{
		public int	Mode1_Shrink;
		public Vector2	Mode2_P2 = new Vector2( 0, 0 );
		
		public CMoveAdj(){
		}
		
		public void	Init( int	iShrink ){
			Mode1_Shrink = iShrink;
			Mode2_P2.x = 0;
			Mode2_P2.y = 0;
		}
	}
}
