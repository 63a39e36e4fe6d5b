/*
 * Builds the home-screen help tour from the current data. The patient count and the name of a
 * patient element are passed to the base and decide which steps appear. The tour has one to three
 * screens, and the main menu screen is always the last. For example, with 10 patients and an empty
 * name, only the main menu screen is built.
 */
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs
{
    public class HomeHelpDef : HelpDef<int, string>, Globalization.ILocTechRes
    {
        public HomeHelpDef(int patientsCount, string middlePatientName) : base(patientsCount, middlePatientName)
        {

            // The new-profile step is added only below 8 patients. A count of 7 includes it, and a
            // count of 8 or more skips it.
            if (patientsCount < 8) 
            {

                // The tip text width is capped at 260, with SetTSpace(5) applied.
                Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenManageProfiles"))
                    .Highlight("NewPatientItem")
                    .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipmanageProfiles"), HelpTipPosition.Top, "NewPatientItem").SetTextWidth(260).SetTSpace(5));
            }


            // Skipped when the name is null or empty. Otherwise the name is both the highlight
            // target and the parent of the edit and delete button tips, so those tips are tied to
            // that patient's element.
            if (!string.IsNullOrEmpty(middlePatientName))
            {
                Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenYourProfile"))
                    .Highlight(middlePatientName)
                    .SetTips(
                    Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipYourProfileGoToStatistics"), HelpTipPosition.Bottom, middlePatientName),
                    Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipYourProfileGoToEditProfile"), HelpTipPosition.Left, "btnEditPatient", 50, 0.5).SetParent(middlePatientName).SetTextWidth(122).SetTSpace(10),
                    Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipYourProfileDeleteProfile"), HelpTipPosition.Right, "btnDeletePatient", 50, 0.5).SetParent(middlePatientName).SetTextWidth(105)
                );
            }
            // Always added, after any conditional steps. Its three tips sit below the export,
            // settings and help buttons.
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenMainMenu"))
                .OffsetTop(200)//in this case common tip is overlapping main menu buttons
                .Highlight("Toolbar")
                .SetTips(
                    Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipMainMenuEditProfile"), HelpTipPosition.Bottom, "btnExport"),
                    Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipMainMenuPrintSettings"), HelpTipPosition.Bottom, "btnSettings"),
                    Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipMainMenuHelp"), HelpTipPosition.Bottom, "btnHelp", 100)
                    );
        }
    }
}
