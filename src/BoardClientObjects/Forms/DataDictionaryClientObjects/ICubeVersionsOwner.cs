namespace BoardSharedStructures
{
    /// <summary>
    /// Stabilish if a control is allowed to add or to edit data dictionary cube copy
    /// </summary>
    public interface ICubeVersionsOwner
    {
        /// <summary>
        /// Sent when window settings and ribbon are uodated
        /// </summary>
        event SimpleEvent WindowsUpdated;

        /// <summary>
        /// Name of current database opened
        /// </summary>
        string CurrentDatabase { get; }

        /// <summary>
        /// Data dictionary being edited
        /// </summary>
        DataDictionary DataDictionary { get; }

        /// <summary>
        /// Save a cube
        /// </summary>
        /// <param name="tempCube">Cube</param>
        /// <param name="cubeVersionsCreationMode">Cube version creation mode chosen</param>
        /// <param name="onAfterUpdate">Callback to call after save operations</param>
        void SaveCube(Cube tempCube, CubeVersionsCreationMode cubeVersionsCreationMode, OperationCallback onAfterUpdate);

        /// <summary>
        /// Add a cube
        /// </summary>
        /// <param name="tempCube">Cube</param>
        /// <param name="cubeVersionsCreationMode">Cube version creation mode chosen</param>
        /// <param name="onAfterUpdate">Callback to call after save operations</param>
        void AddCube(Cube tempCube, CubeVersionsCreationMode cubeVersionsCreationMode, OperationCallback onAfterUpdate);
    }
}
