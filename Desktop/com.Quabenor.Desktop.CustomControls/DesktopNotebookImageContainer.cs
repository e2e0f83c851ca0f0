using System;
using System.Collections.Generic;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Controls.Objects;
using com.Quabenor.Common.Controls.UI.DesktopImageContainer;
using System.Drawing;
using System.ComponentModel;

namespace com.Quabenor.Desktop.CustomControls
{
    public class DesktopNotebookImageContainer : Component
    {
        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        /// <summary>
        /// Images preloaded with both bronze and gold templates
        /// </summary>
        public DesktopImageList SmallTemplateImages { get; set; }

        public DesktopImageList MediumTemplateImages { get; set; }

        public DesktopImageList LargeTemplateImages { get; set; }

        /// <summary>
        /// Images can be preloaded with several backgrounds, 
        /// then these backgrounds can be "stamped" with proper 
        /// page numbers which leads to the proper image
        /// to add to the DesktopImageContainer
        /// </summary>
        public DesktopImageList SmallImages { get; set; }

        public DesktopImageList MediumImages { get; set; }

        public DesktopImageList LargeImages { get; set; }

        /// <summary>
        /// Clears out all the images stored in the imagelists
        /// </summary>
        public void Clear()
        {
            this.SmallTemplateImages.Clear();
            this.SmallImages.Clear();

            this.MediumTemplateImages.Clear();
            this.MediumImages.Clear();

            this.LargeTemplateImages.Clear();
            this.LargeImages.Clear();
        }

        /// <summary>
        /// Create any number of images from a single source image with different keys.
        /// NOTE: The blank images in the new imageList will contain a clone of 
        /// the source image, not the text that the original list contained 
        /// (StripRenders created image name into center of image)
        /// </summary>
        /// <param name="srcImagelist">Image list where source image lives</param>
        /// <param name="sourceImageKey">Image key to pull from</param>
        /// <param name="newKeys">List of new image keys</param>
        /// <param name="destinationList">Image List to copy the images to</param>
        public static void CreateImagesFromTemplate(DesktopImageList srcImagelist, string sourceImageKey, List<string> newKeys, DesktopImageList destinationList)
        {
            if (srcImagelist == null) throw new ArgumentNullException("srcImagelist");
            if (destinationList == null) throw new ArgumentNullException("destinationList");
            if (srcImagelist == destinationList) throw new NotSupportedException("You must call CreateImagesFromTemplate with the newKeys list to copy to the same list");

            if (srcImagelist.Count == 0) throw new ArgumentException("Source imagelist is empty");
            if (!srcImagelist.ContainsKey(sourceImageKey)) throw new ArgumentOutOfRangeException("sourceImageKey");
            if (newKeys == null) throw new ArgumentNullException("newKeys");
            if (newKeys.Count <1) throw new ArgumentException("Must specify at least 1 new key value", "newKeys");

            // Create all the images at once instead of one at a time
            Image[] newImages = ObjectCloner.DeepCloneMultiple<Image>(srcImagelist[sourceImageKey], newKeys.Count);

            // Now assign all the images to the new imagelist
            int i = 0;
            foreach (Image image in newImages)
            {
                if (destinationList.ContainsKey(newKeys[i]))
                {
                    // Will replace the image at the key
                    destinationList[newKeys[i]] = image;
                }
                else
                {
                    destinationList.Add(newKeys[i], image);
                }

                i++;
            }

            return;
        }

        /// <summary>
        /// Create any number of images from a single source image with different keys.
        /// NOTE: The blank images in the new imageList will contain a clone of 
        /// the source image, not the text that the original list contained 
        /// (StripRenders created image name into center of image)
        /// </summary>
        /// <param name="srcImagelist">Image list where source image lives</param>
        /// <param name="sourceImageKey">Image key to pull from</param>
        /// <param name="copies">Number of copies to create</param>
        /// <param name="destinationList">Image List to copy the images to</param>
        public static void CreateImagesFromTemplate(DesktopImageList srcImagelist, string sourceImageKey, int copies, DesktopImageList destinationList)
        {
            if (copies < 1) throw new ArgumentOutOfRangeException("copies");
            List<string> keys = new List<string>(copies);
            for (int i = 0; i < copies; i++)
            {
                keys.Add(Guid.NewGuid().ToString());
            }
            DesktopNotebookImageContainer.CreateImagesFromTemplate(srcImagelist, sourceImageKey, keys, destinationList);
            return;
        }


        private void InitializeLists()
        {
            this.SmallTemplateImages = new DesktopImageList();
            this.MediumTemplateImages = new DesktopImageList();
            this.LargeTemplateImages = new DesktopImageList();
            this.SmallImages = new DesktopImageList();
            this.MediumImages = new DesktopImageList();
            this.LargeImages = new DesktopImageList();
        }


        public DesktopNotebookImageContainer()
        {
            InitializeComponent();
            InitializeLists();
        }

        public DesktopNotebookImageContainer(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
            InitializeLists();
        }
    }
} 
