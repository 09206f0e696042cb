/*
 * Checks the state the shared AppFixture leaves after start-up: the status strip, the title, the
 * visible settings panel, and the first writes made to DAI 0.
 */
using Xunit;

namespace RaltaLia.Instruments.LVHomeEnergy.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Start_ShowsTheModuleSerialConnectedAndTheStandAloneSettingsAndWritesThemToTheModule()
        {
            // The status strip's first two items are joined with a space, giving the serial text
            // followed by the connection state.
            string status = this.app.Ui(() => ((System.Windows.Forms.StatusStrip)this.app.Form.Controls["statusStrip"]).Items[0].Text
                + " " + ((System.Windows.Forms.StatusStrip)this.app.Form.Controls["statusStrip"]).Items[1].Text);

            Assert.Equal("Serial #9063-1001 Connected", status);
            Assert.Equal("Home Energy", this.app.Ui(() => this.app.Form.Text));
            Assert.False(this.app.Ui(() => this.app.Form.HomeEnergySettingsPanel.IsHidden));
            // StartupWrites holds the writes made during start-up, before any test could take
            // them.
            Assert.Contains("DAI 0: OpenHomeEnergy", this.app.StartupWrites);
            Assert.Contains("DAI 0: HomeEnergyType StandAloneInverter", this.app.StartupWrites);
            Assert.Contains("DAI 0: DCBusVoltageCmd 200", this.app.StartupWrites);
        }
    }
}
