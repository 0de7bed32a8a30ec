/*
 * Message carrying whether the dual display should be full screen.
 */
namespace SytaNia.Desktop.Reunion.Utils.Messages;

public sealed record DualDisplayFullScreenMessage(bool FullScreen);
