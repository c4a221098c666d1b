using System.Collections.Generic;

namespace BoardUtilities
{
    /// <summary>
    /// The page designer's history of the changes made to its controls.
    /// </summary>
    public class CommandStack
    {
        private readonly Stack<BoardToolbox.ConfigSettingChangedCI> m_commands = new Stack<BoardToolbox.ConfigSettingChangedCI>();

        public void Enqueue(BoardToolbox.ConfigSettingChangedCI command)
        {
            m_commands.Push(command);
        }
    }
}
