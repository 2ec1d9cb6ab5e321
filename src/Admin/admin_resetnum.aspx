<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.ResetNum" %>
<html>
<head runat="server"><title></title></head>
<body>
<table>
<tr><td>公告数量：</td><td><%= State.BulletinNum %></td><td>过期公告：</td><td><%= State.BulletinEnd %></td></tr>
<tr><td>栏目数量：</td><td><%= State.ClassNum %></td><td>图片栏目：</td><td><%= State.ImgClassNum %></td></tr>
<tr><td>关键字数量：</td><td><%= State.KeyNum %></td><td>弹出菜单：</td><td><%= State.PopMenuNum %></td></tr>
<tr><td>友情链接：</td><td><%= State.LinkNum %></td><td>审核过的链接：</td><td><%= State.PassLinkNum %></td></tr>
<tr><td>调查数量：</td><td><%= State.PollNum %></td><td>首页调查：</td><td><%= State.PollIndexNum %></td></tr>
<tr><td>新闻数量：</td><td><%= State.NewsNum %></td><td>图片新闻：</td><td><%= State.ImgNewsNum %></td></tr>
<tr><td>未审核新闻：</td><td><%= State.UncheckNewsNum %></td><td>专题数量：</td><td><%= State.TopicNum %></td></tr>
<tr><td>新闻评论：</td><td><%= State.RemarkNum %></td><td>留言数量：</td><td><%= State.MessageNum %></td></tr>
<tr><td>会员数量：</td><td><%= State.MemberNum %></td><td>会员组数量：</td><td><%= State.GroupNum %></td></tr>
<tr><td>管理员：</td><td><%= State.AdminNum %></td><td>VIP会员：</td><td><%= State.VipNum %></td></tr>
<tr><td>锁定会员：</td><td><%= State.MemberLockNum %></td><td>今日访问：</td><td><%= State.AccessNum %></td></tr>
<tr><td>在线人数：</td><td><%= State.OnLine %></td><td></td><td></td></tr>
</table>
</body>
</html>
