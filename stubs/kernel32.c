/* Stand-in for the two calls of Windows' kernel32.dll that SysInfoProcessor imports. No WOW64
   file-system redirection exists here, so both fail (return FALSE), as Windows does where there is
   nothing to disable; the caller then reads the driver path as it is. */

int Wow64DisableWow64FsRedirection(void **oldValue)
{
    (void)oldValue;
    return 0;
}

int Wow64RevertWow64FsRedirection(void *oldValue)
{
    (void)oldValue;
    return 0;
}
