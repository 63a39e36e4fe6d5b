/*
 * Builds a fixed, six-step help walkthrough for editing a patient profile. The constructor makes
 * one Screen call per step. Each call passes a title looked up by key through
 * LocalizedTechnicalTextsService with this instance, then chains the element names to highlight, a
 * padding of 5 and tips anchored to named elements. The steps are declared in the order sex, name,
 * surname, birth date, avatars and save.
 */
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs
{
    /// <summary>
    /// Takes no arguments, unlike PatientHomeHelpDef, so every step is declared unconditionally.
    /// </summary>
    public class EditPatientHelpDef : HelpDef, ILocTechRes
    {
        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        public EditPatientHelpDef()
        {
            // The two tips anchor to borderFemale and borderMale, which are not in the highlight
            // list, and only the first tip gets width, SetTSpace and SetTHeight settings.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenSelectSex")).Highlight("gridSex", "rbFemale")
                .SetHighlightPadding(5)
                .SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipSelectSex"),
                    HelpTipPosition.Bottom, "borderFemale")
                    .SetTextWidth(200).SetTSpace(47).SetTHeight(30),
                 Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipSelectSexMan"), HelpTipPosition.Right,
                    "borderMale"));
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenUserDetails")).Highlight("textBox1", "txbName")
                .SetHighlightPadding(5).
                SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipUserDetails"),
                    HelpTipPosition.Bottom, "textBox1"));
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenUserData")).Highlight("textBox2", "txbSurname")
                .SetHighlightPadding(5).
                SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipUserData"),
                    HelpTipPosition.Bottom, "textBox2"));

            // Four tips share one step: the three Bottom tips for day, month and year get
            // SetTHeight values rising 20, 50, 80, so none of them shares a value.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenSelectBirhtDate")).Highlight("txbBirthDate",
                "comboYear").SetHighlightPadding(5)
                .SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipSelectBirhtdate"),
                    HelpTipPosition.Top, "txbBirthDate"),
                         Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipSelectBirhtdateDay"),
                    HelpTipPosition.Bottom, "comboDay").SetTHeight(20),
                Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipSelectBirhtdateMonth"),
                    HelpTipPosition.Bottom, "comboMonth").SetTHeight(50),
                Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipSelectBirhtdateYear"),
                    HelpTipPosition.Bottom, "comboYear").SetTHeight(80)
                );

            // Three element names are highlighted here, but the single tip anchors only to
            // borderAvatar1.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenAvatars")).Highlight("borderAvatar1",
                "lastAvatar", "textBlock1")
                .SetHighlightPadding(5).SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipAvatars"),
                    HelpTipPosition.Left, "borderAvatar1").SetTextWidth(180));


            // Declared last, after every field step.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenSaveUserProfile")).Highlight("saveButton")
                .SetHighlightPadding(5).SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipSaveUserProfile"),
                HelpTipPosition.Top, "saveButton").SetTextWidth(220));
        }
        #endregion
    }
}
