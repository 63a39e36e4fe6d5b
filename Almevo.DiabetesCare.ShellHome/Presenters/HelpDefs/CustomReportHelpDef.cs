/*
 * Defines a four-screen help tour for the personalised report. Each Screen call adds a step,
 * Highlight names the element to emphasise, and SetTips attaches localised tips, each anchored to
 * a named element on a given side. Screens are added in the order of the calls.
 */
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs
{
    public class CustomReportHelpDef : HelpDef, Globalization.ILocTechRes
    {

        public CustomReportHelpDef()
        {
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenPersonalReport"))
            .Highlight("reportElements")
            .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipPersonalReport"), HelpTipPosition.Right, "reportElements"));

            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenReportPreview"))
            .Highlight("printPreview")
            .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipReportPreview"), HelpTipPosition.Left, "printPreview"));

            // The print tip's text width is capped at 200.
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenPrintReport"))
            .Highlight("btnPrint")
            .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipPrintReport"), HelpTipPosition.Bottom, "btnPrint").SetTextWidth(200));

            // The last screen highlights the toolbar, shifted with OffsetTop(170), and carries two
            // tips. btnHelp matches the name PersonalizedCustomReportPresenter gives its help
            // button.
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenGoToPatient"))
            .Highlight("Toolbar")
            .OffsetTop(170)
            .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipGoToPatient"), HelpTipPosition.Bottom, "btnBack"),
            Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipGoToPatientHelp"), HelpTipPosition.Bottom, "btnHelp"));

        }
    }
}
