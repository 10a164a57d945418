/*
 * Checks two members of MenuViewModel without running its constructor: the private check of
 * whether the envelope selection suits a result type, reached by reflection, and the Stage setter
 * given null. The theory sets ApplicationService's private static current stage by reflection and
 * sets the locator's envelope selection. Both outlive the test object, so Dispose clears them
 * after each case, since xUnit disposes the class instance at the end of every test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    // The menu view model builds its window in its constructor, so an uninitialized one is driven here. The
    // current stage and the envelope selection are taken away again after each case.
    public class MenuSelectionChecksTests : IDisposable
    {
        /// <summary>
        /// Reflection handle on ApplicationService's private static current-stage field. The theory
        /// sets it and Dispose resets it to null.
        /// </summary>
        private static readonly FieldInfo currentStage = typeof(ApplicationService).GetField("_currentStage", BindingFlags.Static | BindingFlags.NonPublic)!;

        public void Dispose()
        {
            // Static state is shared by every test in the run, so without this reset the stage and
            // its section would reach later tests.
            currentStage.SetValue(null, null);
            ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope = null;
        }

        /// <summary>
        /// Each row pairs a result type with the limit state given to the single active assumption:
        /// crack width with SERVICE, and the moment result with ULTIMATE. The check must return
        /// true for both.
        /// </summary>
        [Theory]
        [InlineData(UserRequestTypeEnum.SHOW_RESULT_CRACK_WIDTH, LimitStateEnum.SERVICE)]
        [InlineData(UserRequestTypeEnum.SHOW_RESULT_CAVER_MOMENT, LimitStateEnum.ULTIMATE)]
        public void AnEnvelopeOfTheLimitStateTheResultNeedsIsAccepted(UserRequestTypeEnum type, LimitStateEnum limitState)
        {
            var section = new DesignSection();
            var stage = new Stage("S1") { Id = 11, Parent = section };
            section.StageList.Add(stage);
            section.DesignAssumptionList.Add(new DesignAssumption(7) { Name = "DA", IsActive = true, LimitState = limitState });
            currentStage.SetValue(null, stage);
            // The tuple (7, 11) pairs design assumption 7 with stage 11, the Ids just built, so
            // the selection names the active assumption whose limit state the row supplies.
            ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope = new List<Tuple<int, int>> { new(7, 11) };

            // GetUninitializedObject skips the constructor, so no window is built and every field
            // holds its default. The check must still answer from the static state set above.
            var menu = RuntimeHelpers.GetUninitializedObject(typeof(MenuViewModel));
            Assert.True((bool)typeof(MenuViewModel).GetMethod("IsEnvelopeSelectionOkForCaverResultType", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(menu, new object[] { type })!);
        }

        [Fact]
        public void NoStageCanBeBound()
        {
            // Assigning null on an object with default fields must neither throw nor keep a value.
            var menu = (MenuViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MenuViewModel));
            menu.Stage = null;
            Assert.Null(menu.Stage);
        }
    }
}
