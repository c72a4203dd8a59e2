/*
 * Holds the previous and current game scene and the loading stage.
 */
using UnityEngine;

namespace Game.Type
{
    public struct RGameStatus
    {
        public E_GameScene BeforeScene, SceneStatus;
        public E_LoadingStatus LoadingStatus;
    }
}
