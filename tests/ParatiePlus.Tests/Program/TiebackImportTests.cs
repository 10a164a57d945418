using ParatiePlus.Service.Core.Impl;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class TiebackImportTests
    {
        private static TieBack Tieback(double x) => new TieBack
        {
            X = new PhysicalLength(x), Z = new PhysicalLength(-2.0), Angle = new PhysicalAngle(20.0),
            FreeLength = new PhysicalLength(6.0), BondLength = new PhysicalLength(4.0),
        };

        // The table import refuses a row as "out of boundaries" when this check is true.
        [Fact]
        public void OnlyATiebackWhoseEndLiesBeyondTheSectionIsOutOfBounds()
        {
            var service = new TieBackService();
            var section = new DesignSection { XMin = new PhysicalLength(-20.0), XMax = new PhysicalLength(20.0) };

            // 10 long at 20°: the end lies about 9.4 behind the head.
            Assert.False(service.IsTiebackEndPointOutOfDesignSectionExtension(Tieback(0.0), section, showWarning: false));
            Assert.True(service.IsTiebackEndPointOutOfDesignSectionExtension(Tieback(-15.0), section, showWarning: false));
        }
    }
}
