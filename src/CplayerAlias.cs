// Cplayer stands in namespace Game.Data (where CUI_PicnicBoxFormForFight names it); the many callers that name it bare keep finding it.
global using Cplayer = Game.Data.Cplayer;
