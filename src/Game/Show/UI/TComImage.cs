/*
 * Pairs a grid slot index with the thing shown in that slot, and reads that thing's id and
 * quantity, with both reading 0 when no thing is set.
 */
using UnityEngine;
using Game.Type.Thing;
//------------------------------------------------------------------
namespace Game.Show.UI
{
    public struct TComImage
    {
        public Game.Type.Thing.CThing Thing; // object thing
        public int MixIdx;              // grid slot index of the mixed object
                                        //------------------------------------
        public int ID
        {
            get
            {
                // An empty slot (Thing null) gives id 0 instead of throwing.
                return (Thing == null) ? 0 : Thing.ID; // object id
            }
        }
        //------------------------------------
        public int number
        {
            get
            {
                // Same null fallback as ID, so an empty slot reports a count of 0.
                return (Thing == null) ? 0 : Thing.Quant; // total object count
            }
        }
        //------------------------------------
        public void SetReferencesItem(int iGridIdx, Game.Type.Thing.CThing cThingSrc)
        {
            // Index and reference are set together; passing null leaves an empty slot whose ID and
            // number both read 0.
            MixIdx = iGridIdx;
            Thing = cThingSrc;
        }
    }
}
