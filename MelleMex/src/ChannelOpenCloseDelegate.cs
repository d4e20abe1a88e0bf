/*
 * Defines the signature for a handler that receives a channel name.
 */
namespace MelleMex
{
    public delegate void ChannelOpenCloseDelegate(string channelName);
}
