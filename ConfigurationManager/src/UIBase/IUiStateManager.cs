using ConfigurationManager.Helper;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Whether each of the four operation buttons can be used, and why not. The states exist from
    /// construction; the buttons read them again on every UiStateChanged message.
    /// </summary>
    public interface IUiStateManager
    {
        UiState ReadFromSystemState { get; }

        UiState SaveToArchiveState { get; }

        UiState LoadFromArchiveState { get; }

        UiState WriteToSystemState { get; }
    }
}
