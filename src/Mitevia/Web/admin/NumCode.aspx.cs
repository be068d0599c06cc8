/*
 * Produces an image check code. Page_Load builds a four-character random code and stores it in
 * Session["CheckCode"] for a later comparison. CreateImage then draws the code as a JPEG that
 * replaces the page output.
 */
using System;
using System.Data;
using System.Drawing;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace Mitevia.Web.admin
{
    //随机验证码
    public class NumCode : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string checkCode = CreateRandomCode(4);

            //把生成的验证码存放到Session["CheckCode"]中
            if (Session["CheckCode"] != null)
                Session.Remove("CheckCode");
            Session["CheckCode"] = checkCode;

            //用验证码文本生成图片
            CreateImage(checkCode);
        }
        //生成验证码根据传入的int来设定其位数
        private string CreateRandomCode(int codeCount)
        {
            // The list has 35 entries, matching the bound passed to NextSecureInt, so every index
            // from 0 to 34 is valid.
            string allChar = "0,1,2,3,4,5,6,7,8,9,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,W,X,Y,Z";
            string[] allCharArray = allChar.Split(new char[] { ',' });
            string vcode = "";
            int lastIndex = -1;

            for (int i = 0; i < codeCount; i++)
            {
                int index = NextSecureInt(35);
                // When an index repeats the previous one, the whole code is drawn again from
                // scratch, so no two adjacent characters are equal.
                if (lastIndex == index)
                {
                    return CreateRandomCode(codeCount);
                }
                lastIndex = index;
                vcode += allCharArray[index];
            }

            return vcode;
        }

        /// <summary>
        /// Takes four bytes from the cryptographic generator and reduces their unsigned value
        /// modulo max, giving 0 to max - 1.
        /// </summary>
        private static int NextSecureInt(int max)
        {
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)max);
        }

        //生成验证码图片
        private void CreateImage(string checkCode)
        {
            // Width grows with code length: 4 characters give 46 pixels, at a fixed height of 20.
            int iwidth = (int)(checkCode.Length * 11.5);
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(iwidth, 20);
            Graphics g = Graphics.FromImage(image);
            Font f = new System.Drawing.Font("Arial", 9, System.Drawing.FontStyle.Bold);
            Brush b = new System.Drawing.SolidBrush(Color.Black);

            g.FillRectangle(new System.Drawing.SolidBrush(Color.White), 0, 0, image.Width, image.Height);

            g.Clear(Color.White);

            //输出干扰线
            Pen linePen = new Pen(Color.White, 0);
            Random rand = new Random();
            for (int i = 0; i < 6; i++)
            {
                int y = rand.Next(image.Height);
                int x = rand.Next(image.Width);


                g.DrawLine(linePen, 0, y, image.Width, y);
            }
            // The code is drawn in black at offset (6, 3).
            g.DrawString(checkCode, f, b, 6, 3);

            //返回流文件
            MemoryStream ms = new MemoryStream();
            image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            // ClearContent drops the page markup buffered so far, so the response body is only the
            // JPEG bytes.
            Response.ClearContent();
            Response.ContentType = "image/Jpeg";
            Response.BinaryWrite(ms.ToArray());
            g.Dispose();
            image.Dispose();
            f.Dispose();
            b.Dispose();
            linePen.Dispose();
            ms.Dispose();
        }
    }
}
