/* Stands in for Windows' user32.dll, which Mono on Linux lacks: SetParent and SetFocus, as
   src/SOF004Interop.cs imports them. The build compiles it to libuser32.dll.so beside SOF004.dll.
   A plain stand-in: no window is re-parented or focused; windows stay where Mono puts them. */

void *SetParent(void *clientHandle, void *parentHandle)
{
	return 0;
}

void *SetFocus(void *handle)
{
	return 0;
}
