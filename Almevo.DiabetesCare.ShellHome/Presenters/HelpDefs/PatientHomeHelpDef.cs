/*
 * Builds the patient home help walkthrough, whose steps depend on two constructor values that are
 * also handed to the base class. The showTab delegate is called from PreAction and PostAction
 * lambdas with a number and a name, so a step can switch the view it describes. The lambdas
 * capture the delegate and call it only when they are invoked. The hasReadings flag decides
 * whether five reading and statistics steps are declared, giving 14 steps with readings and 9
 * without.
 */
using System;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs
{
    /// <summary>
    /// The generic arguments match the constructor's delegate and flag, which are forwarded to the
    /// base constructor before any Screen call runs.
    /// </summary>
    public class PatientHomeHelpDef : HelpDef<Action<int, string>, bool>, ILocTechRes
    {
        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        public PatientHomeHelpDef(Action<int, string> showTab, bool hasReadings) : base(showTab, hasReadings)
        {
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenDownloadResults")).Highlight("button1")
                .SetHighlightPadding(5)
                .PreAction(() =>
                    {
                        // Two calls run in sequence when the lambda runs: first 1 with
                        // tabReadingsAndStaristics, then 3 with TrendChart.
                        showTab.Invoke(1, "tabReadingsAndStaristics");
                        showTab.Invoke(3, "TrendChart");
                    }).SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipDownloadResults"),
                HelpTipPosition.Top, "button1"));

            // When false, the five steps in this block are skipped, and the walkthrough goes
            // straight from the download step to the printing step.
            if (hasReadings)
            {
                Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenMeasurmentsAndStatistics")).Highlight(
                    "tabReadings", "tabStatistics").SetHighlightPadding(5).PreAction(() =>
                        showTab.Invoke(2, "tabReadings")).SetTips(
                    Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipMeasurmentsAndStatistics"), HelpTipPosition.Top,
                        "tabReadings").SetTextWidth(240));

                // Has no PreAction, so this step does not call showTab itself.
                Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenMeasurementsTable")).Highlight(
                    "DaysList").SetHighlightPadding(5).SetTips(Tip(
                        LocalizedTechnicalTextsService.Loc(this, "txtHelpTipMeasurmentsTable"), HelpTipPosition.Top,
                        "DaysList").SetTDistance(0.1));

                // Highlights the same pair as the step before the table, but its PreAction passes
                // tabStatistics instead and the tip anchors there.
                Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenMeasurmentsAndStatistics2")).Highlight(
                    "tabReadings", "tabStatistics").SetHighlightPadding(5).PreAction(() =>
                        showTab.Invoke(2, "tabStatistics")).SetTips(
                    Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipMeasurmentsAndStatistics2"),
                        HelpTipPosition.Top,
                        "tabStatistics").SetTextWidth(240));

                // Shares its title key with the next step. This one calls showTab for
                // tabStatistics; the next calls nothing and only adds the pie chart tip.
                Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenStatistics")).PreAction(() =>
                    showTab.Invoke(2, "tabStatistics")).Highlight(
                    "spSatistics").SetHighlightPadding(5).SetTips(
                        Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipStatistics"),
                            HelpTipPosition.Right, "spSatistics"));

                Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenStatistics")).Highlight(
                    "pieChartGrid", "glegend")
                    .SetHighlightPadding(5).SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipStatisticsPieChart"),
                        HelpTipPosition.Left, "pieChartGrid"));

            }
            // Two tips anchor to the print links at Left, and each gets its own text width and
            // SetTHeight: 350 and 20 for linkPrint, 270 and 160 for linkPrintPdf.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenPrintResults")).Highlight("printHeader",
                "linkPrint",
                "linkPrintPdf")
                .SetHighlightPadding(5).SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipPrintResults"),
                    HelpTipPosition.Left, "linkPrint").SetTextWidth(350).SetTHeight(20),
                    Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipPrintResults2"), HelpTipPosition.Left, "linkPrintPdf")
                    .SetTHeight(160).SetTextWidth(270));



            // OffsetTop(200) applies to this step only, and the PreAction that passes
            // tabPatientSettings comes on the next step.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenTabPersonalSettings")).Highlight(
                "tabPatientSettings").OffsetTop(200).SetHighlightPadding(5).SetTips(Tip(
                    LocalizedTechnicalTextsService.Loc(this, "txtHelpTipTabPersonalSettings"), HelpTipPosition.Right,
                    "tabPatientSettings").SetTextWidth(180));

            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenPersonalSettings")).Highlight(
                "groupBox1", "groupBox2")
                .SetHighlightPadding(5).PreAction(() => showTab.Invoke(1, "tabPatientSettings")).SetTips(
                    Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipPersonalsettings"), HelpTipPosition.Top,
                        "groupBox1").SetTextWidth(250).SetTHeight(20)
                        .SetTDistance(0.5).SetTxtRelativeToTBodyLine(0.5));

            // Padding is 0 here, against 5 in every other step of this class, and both tips sit at
            // Right with SetTSpace(10).
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenDayIntervals")).Highlight("intervalsNames", "DayIntervalSelectionStackPanel_1").SetHighlightPadding(0).SetTips(
                Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipTimeIntervalsCount"), HelpTipPosition.Right, "DayIntervalSelectionStackPanel_1").SetTSpace(10),
                Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipTimeIntervalsNames"), HelpTipPosition.Right, "intervalsNames").SetTDistance(0.5).SetTSpace(10)
                .SetTextWidth(110)
                );

            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenTimeIntervals")).Highlight(
                "intervalsSlider", "intervalsHours").SetHighlightPadding(5).SetTips(
                    Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipTimeintervals"), HelpTipPosition.Left,
                        "intervalsSlider"));

            // Highlights groupBox2, while the tip anchors to MainGrid, which is not highlighted.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenBloodGlucose")).Highlight("groupBox2")
                .SetHighlightPadding(5).SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipBloodGlucose"),
                    HelpTipPosition.Right, "MainGrid").SetTDistance(0.5).SetTSpace(160).SetTextWidth(240));

            // Like the personal settings tab step, this uses OffsetTop and has no PreAction; the
            // next step passes tabDevices.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenTabGlucometers")).Highlight("tabDevices")
                .SetHighlightPadding(5).OffsetTop(150).SetTips(Tip(LocalizedTechnicalTextsService.Loc(this, "txtHelpTipTabGlucometers"),
                    HelpTipPosition.Right, "tabDevices").SetTextWidth(200));

            // Holds the only PostAction in the class, which passes 1 with
            // tabReadingsAndStaristics, the same arguments as the first call of the opening step.
            Screen(LocalizedTechnicalTextsService.Loc(this, "txtHelpScreenGlucometers")).Highlight("gbDevices")
                .SetHighlightPadding(5).OffsetLeft(0).PreAction(() =>
                        showTab.Invoke(1, "tabDevices")).
                        SetTips(Tip(
                            LocalizedTechnicalTextsService.Loc(this, "txtHelpTipGlucometers"), HelpTipPosition.Top,
                            "gbDevices", 50, 0.1).SetTxtRelativeToTBodyLine(0.5).SetTDistance(0.6)
                ).PostAction(()=>
                        showTab.Invoke(1, "tabReadingsAndStaristics")); 
                        

        }
        #endregion
    }
}
