/*
 * Writes an HTML feedback form page to a TextWriter in three pieces that must run in order.
 * writeOpen emits the head, styles, form start, hidden and input fields, then opens a layout
 * table. writeErrorMsg adds one message row and may be called any number of times.
 * writeAfterErrorMsgs adds the submit button and closes the table, form, body and html. display
 * runs the sequence once with literal placeholder tokens for every value, so the page carries
 * those tokens verbatim. Each piece ends with Write rather than WriteLine, so the next piece
 * starts with an empty WriteLine to finish that line.
 */
using System;
using System.IO;

namespace Caldelin
{
    public class cspostfeedback
    {
        /// <summary>
        /// One placeholder per parameter and a single error row; the tokens are written exactly as
        /// given.
        /// </summary>
        public void display(TextWriter o)
        {
            writeOpen(o,
                "#$formaction$",
                "#$labels$",
                "#$username$",
                "#$useremail$",
                "#$subject$",
                "#$literal$");
            writeErrorMsg(o,
               "#$errormsg$");
            writeAfterErrorMsgs(o);
        }
        /// <summary>
        /// Values are inserted verbatim between attribute quotes or inside a textarea, with no HTML
        /// encoding, so callers supply text already fit for that position.
        /// </summary>
        public void writeOpen(TextWriter o,
            string formaction,
            string labels,
            string username,
            string useremail,
            string subject,
            string literal)
        {
            o.WriteLine("<html>");
            o.WriteLine("<head>");
            o.WriteLine("<title>Send Feedback about the Caldelin Instant Publisher v3</title>");
            o.WriteLine("  <meta http-equiv=\"Content-Type\" content=\"text/html\">");
            o.WriteLine("<style type=\"text/css\">");
            o.WriteLine(".projectname {  font-family: Georgia, \"Times New Roman\", Times, serif; font-size: 14pt; font-weight: bold; color: 9999cc; font-style: italic}");
            o.WriteLine(".timeslice {  font-family: Verdana, Arial, Helvetica, sans-serif; font-size: 10pt; font-style: italic; color: 666666}");
            o.WriteLine("</style>");
            o.WriteLine("</head>");
            o.WriteLine("");
            o.WriteLine("<body bgcolor=\"#FFFFFF\" link=\"#333366\" vlink=\"#333366\" alink=\"#996600\">");
            o.WriteLine("  <table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"0\">");
            o.WriteLine("\t<tr> ");
            o.WriteLine("    <td valign=\"top\"><span class=\"projectname\">Send Feedback about the Caldelin Instant Publisher v3</span></td>");
            o.WriteLine("  </tr>");
            o.WriteLine("</table>");
            // The form posts to formaction; everything up to the closing form tag in
            // writeAfterErrorMsgs is inside it, including the submit button.
            o.Write("<form name=\"fm\" method=\"post\" action=\"");
            o.Write(formaction);
            o.WriteLine("\">");
            // Sent with every submission; the labels field below carries the caller's value.
            o.WriteLine("<input type=\"hidden\" name=\"package\" value=\"tip\">");
            o.Write("<input type=\"hidden\" name=\"labels\" value=\"");
            o.Write(labels);
            o.WriteLine("\">");
            o.WriteLine("<hr>");
            o.WriteLine("<center>");
            o.WriteLine("<table border=\"0\" width=\"90%\" cellpadding=\"0\" cellspacing=\"0\">");
            o.WriteLine("<tr><td>");
            o.WriteLine("    <p><font size=\"-1\"><b><font color=\"#666666\">Your name:</font></b></font><br>");
            o.Write("      <input type=\"text\" name=\"name\" size=\"60\" value=\"");
            o.Write(username);
            o.WriteLine("\">");
            o.WriteLine("    </p>");
            o.WriteLine("    <p><b><font size=\"-1\" color=\"#666666\">Your email address:</font></b><br>");
            o.Write("      <input type=\"text\" name=\"email\" size=\"60\" value=\"");
            o.Write(useremail);
            o.WriteLine("\">");
            o.WriteLine("      <br>");
            o.WriteLine("    </p>");
            o.WriteLine("    <p><b><font size=\"-1\" color=\"#666666\">A one-line description:</font></b><br>");
            o.Write("      <input type=\"text\" name=\"description\" size=\"60\" value=\"");
            o.Write(subject);
            o.WriteLine("\">");
            o.WriteLine("    </p>");
            o.WriteLine("    <p><b><font size=\"-1\" color=\"#666666\">An explanation:</font></b><br>");
            // The explanation box has no parameter and always starts empty, unlike the textarea
            // below, which is prefilled with literal.
            o.WriteLine("      <textarea name=\"explanation\" cols=\"60\" rows=\"10\" wrap=\"VIRTUAL\"></textarea>");
            o.WriteLine("    </p>");
            o.WriteLine("    <p><b><font size=\"-1\" color=\"#666666\">Stack trace or other literally formatted information:</font></b><br>");
            // literal goes between the tags, so its line breaks stay visible in the box.
            o.Write("      <textarea name=\"other\" cols=\"60\" rows=\"10\" wrap=\"VIRTUAL\">");
            o.Write(literal);
            o.WriteLine("</textarea>");
            o.WriteLine("    </p>");
            o.WriteLine("</td></tr>");
            o.WriteLine("</table>");
            o.WriteLine("</center>");
            // This table is left open: writeErrorMsg adds its rows and writeAfterErrorMsgs closes
            // it. The blank row here separates the inputs from the messages.
            o.WriteLine("  <table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"0\">");
            o.WriteLine("    <tr> ");
            o.WriteLine("      <td height=\"19\" width=\"2%\" align=\"center\">&nbsp;</td>");
            o.WriteLine("      <td height=\"19\" width=\"98%\" align=\"center\">&nbsp;</td>");
            o.Write("    </tr>");
        }
        public void writeErrorMsg(TextWriter o,
             string errormsg)
        {
            // Finishes the line left open by the previous Write, then adds a message row and a
            // blank spacer row, each with an empty 2% column before the 98% text column.
            o.WriteLine("");
            o.WriteLine("    <tr> ");
            o.WriteLine("      <td height=\"19\" width=\"2%\" align=\"center\">&nbsp;</td>");
            o.Write("      <td height=\"19\" width=\"98%\"><p><span class=\"timeslice\">");
            o.Write(errormsg);
            o.WriteLine("</span></td>");
            o.WriteLine("    </tr>");
            o.WriteLine("    <tr> ");
            o.WriteLine("      <td height=\"19\" width=\"2%\" align=\"center\">&nbsp;</td>");
            o.WriteLine("      <td height=\"19\" width=\"98%\" align=\"center\">&nbsp;</td>");
            o.Write("    </tr>");
        }
        public void writeAfterErrorMsgs(TextWriter o)
        {
            o.WriteLine("");
            o.WriteLine("    <tr> ");
            // The rule row spans both columns of the layout table opened in writeOpen.
            o.WriteLine("      <td height=\"2\" align=\"center\" colspan=\"2\"><hr></td>");
            o.WriteLine("    </tr>");
            o.WriteLine("    <tr> ");
            o.WriteLine("      <td colspan=\"2\" align=\"center\"> ");
            o.WriteLine("        <table border=\"0\" width=\"50%\" align=\"center\">");
            o.WriteLine("          <tr align=\"center\"> ");
            o.WriteLine("\t    <td width=\"25%\"><input type=\"Submit\" name=\"Send Feedback.\" value=\"Send Feedback\" border=0 alt=\"Send Feedback\"></td>");
            o.WriteLine("          </tr>");
            o.WriteLine("        </table>");
            o.WriteLine("      </td>");
            o.WriteLine("    </tr>");
            // Closes the layout table, then the form, body and html opened in writeOpen; the final
            // Write leaves no trailing newline.
            o.WriteLine("  </table>");
            o.WriteLine("</form>");
            o.WriteLine("</body>");
            o.Write("</html>");
        }
    }
}
