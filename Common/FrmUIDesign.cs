/*
 * Drawing helpers for forms. One paints chosen sides of a panel border from a Paint handler, and
 * the other renders text as a QR code image with QRCoder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QRCoder;

namespace Common
{
    /// <summary>
    /// 界面绘制
    /// </summary>
    public class FrmUIDesign
    {
        /// <summary>
        /// 画面板边框，sides含L/T/R/B指定边，"A"为四边
        /// </summary>
        public void SetPanelBorder(Panel panel, PaintEventArgs e, int r, int g, int b, string sides, ButtonBorderStyle style)
        {
            Color c = Color.FromArgb(r, g, b);
            // Each side is 1 pixel wide when sides contains its letter or "A", and 0 otherwise, so
            // "LB" draws only the left and bottom edges.
            int W(string side) => sides.IndexOf("A") >= 0 || sides.IndexOf(side) >= 0 ? 1 : 0;
            ControlPaint.DrawBorder(e.Graphics, panel.ClientRectangle,
                c, W("L"), style, c, W("T"), style, c, W("R"), style, c, W("B"), style);
        }
        /// <summary>
        /// 生成约size像素见方的二维码
        /// </summary>
        public Image intQrCode(string text, int size)
        {
            // Pixels per module come from integer division, so size 200 with a 29-module matrix
            // gives 6. The floor of 1 keeps tiny sizes drawable. Null text becomes "", and the
            // returned Image is not disposed here.
            using (QRCodeGenerator gen = new QRCodeGenerator())
            using (QRCodeData data = gen.CreateQrCode(text ?? "", QRCodeGenerator.ECCLevel.Q))
            using (QRCode qr = new QRCode(data))
                return qr.GetGraphic(Math.Max(1, size / data.ModuleMatrix.Count));
        }
    }
}
