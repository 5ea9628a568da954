// Stand-in for AndroidPermission (UniAndroidPermission plugin): the Android permissions the game asks about.
public enum AndroidPermission
{
	WRITE_EXTERNAL_STORAGE,
}
