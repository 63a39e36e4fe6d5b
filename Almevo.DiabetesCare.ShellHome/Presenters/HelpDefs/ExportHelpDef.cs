/*
 * Defines a three-screen help tour for profile export. It covers the first export item, the export
 * button, and the toolbar's back button, each with one localised tip anchored to the named
 * element.
 */
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs
{
    public class ExportHelpDef : HelpDef, Globalization.ILocTechRes
    {

        public ExportHelpDef()
        {
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenEditProfile"))
           .Highlight("firstExportItem")
           .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipEditProfileTip"), HelpTipPosition.Bottom, "firstExportItem"));

            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenExportSelectedProfiles"))
           .Highlight("exportButton")
           .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipExportSelectedProfiles"), HelpTipPosition.Top, "exportButton"));

            // The toolbar screen is shifted with OffsetTop(200), and its single tip sits below
            // btnBack.
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenBackToProfiles"))
            .Highlight("Toolbar")
            .OffsetTop(200)
           .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipBackToProfiles"), HelpTipPosition.Bottom, "btnBack"));


        }
    }
}
