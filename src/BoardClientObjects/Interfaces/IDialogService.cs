using System;
using System.Windows.Media;

using BoardSharedStructures;

using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Service to show window/dialog at UI level from a ViewModel.
    /// Intended to be used to separate View from ViewModel
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Show OpenScreenWindow dialog
        /// </summary>
        /// <param name="senderId">Id of the dialog sender</param>
        /// <param name="type">Type of screen</param>
        void ShowOpenScreensDialog(Guid senderId, ScreenType type);

        /// <summary>
        /// Show SelectBoardIcon dialog
        /// Resulting image is added to current book resource dictionary with key senderId.ToString()
        /// and to BoardImageControl
        /// </summary>
        /// <param name="senderId">Id of the dialog sender</param>
        /// <param name="Icon">ImageBrush containing the current image</param>
        void ShowSelectBoardIconDialog(Guid senderId, ImageBrush Icon);

        /// <summary>
        /// Show FastTrackScreenSaveAsWidget
        /// </summary>
        /// <param name="initialName">Suggested new name</param>
        /// <param name="chosenName">Name choosen by user</param>
        bool ShowFastTrackSaveAsDialog(string initialName, out string chosenName);

        /// <summary>
        /// Show FastTrackScreenRenameWidget
        /// </summary>
        /// <param name="suggestedName">Suggested new name - Text inside tb in window</param>
        /// <param name="chosenName">Name choosen by user</param>
        bool ShowFastTrackRenameDialog(string suggestedName, out string chosenName);

        /// <summary>
        /// Show NewCompositeContainer dialog
        /// </summary>
        void ShowNewCompositeContainerDialog(IBoardToolboxControlWithLayout pControl, ClientFilters pFilters, string pName);

        /// <summary>
        /// Show CubeVersionsConfigurator
        /// </summary>
        /// <param name="cube">Cube</param>
        /// <param name="control">ICubeVersionsOwner</param>
        void ShowCubeVersionsConfigurator(Cube cube, ICubeVersionsOwner control);

        /// <summary>
        /// Show ChangePassworWin dialog
        /// </summary>
        void ShowChangePassword();

        /// <summary>
        /// Show LayoutInDrillWindow
        /// </summary>
        /// <param name="OwnerScreen">Screen Id</param>
        /// <param name="layout">Layout to show in drill</param>
        /// <param name="resp">Response of layout execution</param>
        void ShowLayoutInDrill(Guid OwnerScreen, DataViewLayout layout, LayoutResponse resp);

        /// <summary>
        /// Show ModifiableLayoutInDrillWindow
        /// </summary>
        /// <param name="layout">Layout to show in drill</param>
        /// <param name="resp">Response of layout execution</param>
        void ShowModifiableLayoutInDrill(DataViewLayout layout, LayoutResponse resp);

        /// <summary>
        /// Show BlockWindow
        /// </summary>
        /// <param name="selectedIndex">Selected index</param>
        /// <param name="layout">Layout</param>
        /// <param name="isOfficeAddIn">True if is an Office Add-In, false otherwise</param>
        /// <param name="canUseMultiValueAlert">True if can show multivalue alert</param>
        /// <param name="callback">callBack function</param>
        void ShowBlockWindow(int selectedIndex, Layout layout, bool isOfficeAddIn, bool canUseMultiValueAlert, Action callback);
    }
}
