// Stand-in for CriFsBinder (CRIWARE file system): a binder that files are read through; it binds nothing, so paths are read as given.
public class CriFsBinder
{
}
