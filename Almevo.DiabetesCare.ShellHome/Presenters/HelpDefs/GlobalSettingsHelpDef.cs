/*
 * Defines a four-screen help tour for the global settings view. It covers print template
 * selection, the default report, the language settings group and the toolbar, each step
 * highlighting a named element and anchoring localised tips to it.
 */
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs
{
    public class GlobalSettingsHelpDef : HelpDef, Globalization.ILocTechRes
    {

        public GlobalSettingsHelpDef()
        {
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenPrintTemplateSelect"))
           .Highlight("spEconomic")
           .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipPrintTemplateSelect"), HelpTipPosition.Right, "spEconomic"));

            // This tip sits left of spPersonal, with its text width capped at 200.
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenDefaultReport"))
           .Highlight("spPersonal")
           .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipDefaultReport"), HelpTipPosition.Left, "spPersonal").SetTextWidth(200));

            // The offset is negative (-20), unlike the positive offsets on the toolbar screens. It
            // is set before Highlight, but it still applies to this same screen.
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenLangSetting"))
            .OffsetTop(-20)
           .Highlight("GroupBoxLanguageSettings_1")
           .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipScreenLangSetting"), HelpTipPosition.Bottom, "GroupBoxLanguageSettings_1"));

            // Two tips share the Bottom position, one anchored to btnBack and one to btnHelp.
            Screen(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenBackToProfilesList"))
            .OffsetTop(200)
            .Highlight("Toolbar")
            .SetTips(Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipBackToProfilesList"), HelpTipPosition.Bottom, "btnBack"),
            Tip(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtHelpTipBackToProfilesListHelp"), HelpTipPosition.Bottom, "btnHelp"));

        }
    }
}
