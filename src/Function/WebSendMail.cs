/*
 * Sends HTML mail over SMTP using a user name and password. The parameterless Send takes the
 * public fields, all of which must be non-null, and passes them to the full overload.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace DaldeZo.Function
{
	public class WebSendMail
	{
		public string From;
		public string To;
		public string Subject;
		public string Body;

		public string Server;
		public string UserName;
		public string PassWord;

		public void Send()
		{
			if (From==null || To==null || Subject==null || Body==null || Server==null || UserName==null || PassWord==null)
			{
				throw new Exception("邮件地址错误或信息不完整。");
			}
			else
			{
				Send(From,To,Subject,Body,Server,UserName,PassWord);
			}
		}

		public void Send(string from,string to,string subject,string body,string SmtpServer,string SendUserName,string SendPassWord)
		{
			//格式化收件人
			string[] toArray=to.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);

			// Recipients are split on ';' with empty parts dropped, and each one gets its own
			// message, so "a;;b" sends two.
			try
			{
				SmtpClient client=new SmtpClient(SmtpServer);
				client.UseDefaultCredentials=false;
				client.Credentials=new NetworkCredential(SendUserName,SendPassWord);
				client.DeliveryMethod=SmtpDeliveryMethod.Network;

				foreach(string address in toArray)
				{
					MailMessage msg=new MailMessage(from,address,subject,body);
					msg.SubjectEncoding=Encoding.Default;
					msg.BodyEncoding=Encoding.Default;
					msg.IsBodyHtml=true;
					client.Send(msg);
				}
			}
			catch(Exception eMail)
			{
				// Any failure is rethrown as a plain Exception carrying only the message; messages
				// already sent stay sent.
				throw new Exception(eMail.Message);
			}
		}
	}
}
