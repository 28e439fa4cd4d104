/*
 * An empty UserControl: its setup creates a component container and sets font-based scaling, and
 * Dispose releases that container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dasm09win {
    public class ColorDialogEx : UserControl {
        private IContainer components;

        public ColorDialogEx() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
