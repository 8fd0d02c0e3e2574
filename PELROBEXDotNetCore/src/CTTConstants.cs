namespace PELROBEXDotNetCore;

public static class CTTConstants
{
    public static bool IsSuccess(CmdStatus status)
    {
        return status == CmdStatus.OK;
    }

    /// <summary>
    /// A native code that names no CmdStatus member becomes RPC_CMD_UNDEFINED.
    /// </summary>
    public static CmdStatus ConvertCmdStatus(uint nativeStatus)
    {
        return Enum.IsDefined(typeof(CmdStatus), (int)nativeStatus) ? (CmdStatus)nativeStatus : CmdStatus.RPC_CMD_UNDEFINED;
    }
}
