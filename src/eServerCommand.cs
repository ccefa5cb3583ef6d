/// <summary>
/// Command numbers sent as "cmd" to the game server; the same numbers as eServerCommands, under
/// the names User and ServerCommunication use.
/// </summary>
public enum eServerCommand
{
	COMMAND_LOGIN = 1004,
	Game_UpdateUser = 1005,
	Game_GetUserRewards = 1006,
	Game_UpdateUserSaveData = 1008,
	DeviceToken_Save = 1009,
	Game_GetFBUser = 1010,
	CheckConnection = 1013
}
