/*
 * Pairs an image list with an index into it, both fixed at construction, as one value.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PrivoTra.Calendars {
    internal struct ImageInfo {
        public readonly ImageList ImageList;
        public readonly int Index;
        public ImageInfo(ImageList imageList,int index) {
            ImageList=imageList;Index=index;
        }
    }
}
