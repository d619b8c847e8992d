/*
 * Builds a WinForms ToolBar one button at a time, loading each button's image from a
 * ResourceManager by name. The constructor fixes button and image sizes and whether tooltips show.
 * CreateButton appends the image to the toolbar's ImageList and gives the button the next index.
 * Separators add no image, so button indices stay in step with the ImageList.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace Minerex.West.Ffc.FfcUtilities
{
    public class ToolbarCreator
    {
        private ResourceManager myResMng ;
        private ToolBar myToolbar;
        /// <summary>
        /// Next ImageList index, advanced only by CreateButton, one image per button.
        /// </summary>
        private int myImgListIdx;

        public ToolbarCreator(ResourceManager theResMng, int theImgWidth, int theImgHeight, 
            int theBtnWidth, int theBtnHeight, Boolean theShowTooltips)
        {
            myResMng = theResMng;
            myToolbar = new ToolBar();
            myToolbar.ButtonSize = new Size(theBtnWidth, theBtnHeight);
            myToolbar.ImageList = new ImageList();
            myToolbar.ImageList.ImageSize = new Size(theImgWidth, theImgHeight);
            myToolbar.ShowToolTips = theShowTooltips;
        }

        public ToolBar Toolbar
        {
            get {return myToolbar ;}
        }

        public void CreateSeparator()
        {
            var tbBtn = new ToolBarButton();
            tbBtn.Style = ToolBarButtonStyle.Separator;
            myToolbar.Buttons.Add(tbBtn);
        }

        public ToolBarButton CreateButton(String theName, String theTip)
        {
            myToolbar.ImageList.Images.Add((Image) myResMng.GetObject(theName));
            var tbBtn = new ToolBarButton
            {
                ImageIndex = myImgListIdx++,
                ToolTipText = theTip
            };
            myToolbar.Buttons.Add(tbBtn);
            return tbBtn;
        }
    }
}
