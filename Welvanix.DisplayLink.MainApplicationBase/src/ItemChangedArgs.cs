using System;
using Welvanix.DisplayLink.Interfaces.DataRouter;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// The library item now selected (null for none), as the library and the button bar report it.
    /// </summary>
    public class ItemChangedArgs : EventArgs
    {
        public ItemChangedArgs(FileMetadata fileMetadata)
        {
            FileMetadata = fileMetadata;
        }

        public FileMetadata FileMetadata { get; }
    }
}
