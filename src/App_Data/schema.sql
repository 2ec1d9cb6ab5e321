-- The site's database (SQLite, read through stubs/OleDb as Jet read the Access file).
-- Yes/No columns hold Jet's True = -1 and False = 0. Tables read by ordinal keep their column order.
PRAGMA journal_mode=WAL;

CREATE TABLE aClass (Classid INTEGER PRIMARY KEY AUTOINCREMENT, ClassName TEXT NOT NULL, Target BIT NOT NULL DEFAULT 0,
  Parentid INT NOT NULL DEFAULT 0, Orderid INT NOT NULL DEFAULT 1, Depth INT NOT NULL DEFAULT 0, Child INT NOT NULL DEFAULT 0,
  LastNode BIT NOT NULL DEFAULT -1, CanAdd BIT NOT NULL DEFAULT -1, ImgClass BIT NOT NULL DEFAULT 0, ShowPic BIT NOT NULL DEFAULT 0,
  OnNav BIT NOT NULL DEFAULT -1, OnClass BIT NOT NULL DEFAULT -1, ClassTemp TEXT, NewsTemp TEXT, ClassPic TEXT, LinkUrl TEXT,
  ClassStyle TEXT, ClassSummary TEXT, HeadCode TEXT, FootCode TEXT);

CREATE TABLE Article (Articleid INTEGER PRIMARY KEY AUTOINCREMENT, Classid INT NOT NULL, Title TEXT NOT NULL, Content TEXT NOT NULL,
  Summary TEXT NOT NULL DEFAULT '', Nkey TEXT, IndexTop BIT NOT NULL DEFAULT 0, HeadLine BIT NOT NULL DEFAULT 0,
  HighLight BIT NOT NULL DEFAULT 0, Passed BIT NOT NULL DEFAULT 0, SortTop BIT NOT NULL DEFAULT 0,
  AddTime DATETIME NOT NULL DEFAULT (datetime('now','localtime')), Hits INT NOT NULL DEFAULT 0, ImgNews BIT NOT NULL DEFAULT 0,
  TitleImg TEXT, Topicid INT DEFAULT 0, AddUserName TEXT, Reserved TEXT, Source TEXT, SourceUrl TEXT, Author TEXT,
  AuthorEmail TEXT, ReMark BIT NOT NULL DEFAULT -1, VipNews BIT NOT NULL DEFAULT 0, MemberNews BIT NOT NULL DEFAULT 0);
CREATE INDEX Article_Classid ON Article(Classid);
CREATE INDEX Article_Topicid ON Article(Topicid);

CREATE TABLE Article_temp (MemberName TEXT NOT NULL COLLATE NOCASE PRIMARY KEY, Content TEXT);

CREATE TABLE Member (Memberid INTEGER PRIMARY KEY AUTOINCREMENT, MemberName TEXT NOT NULL COLLATE NOCASE UNIQUE, MemberPass TEXT NOT NULL,
  AddNum INT NOT NULL DEFAULT 0, Groupid INT NOT NULL DEFAULT 0, AddDate DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
  LogTimes INT NOT NULL DEFAULT 0, LastLog DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
  Email TEXT NOT NULL COLLATE NOCASE, HideEmail BIT NOT NULL DEFAULT 0, QQ TEXT, ICQ TEXT, MSN TEXT,
  Question TEXT NOT NULL DEFAULT '', Answer TEXT NOT NULL DEFAULT '', Sex BIT NOT NULL DEFAULT 0, Birthday DATETIME,
  RealName TEXT, Country TEXT, Province TEXT, City TEXT, Phone TEXT, Address TEXT, Postcode TEXT, BloodType TEXT,
  Job TEXT NOT NULL DEFAULT '', Edu TEXT NOT NULL DEFAULT '', School TEXT, Photo TEXT, Introduction TEXT,
  Vip BIT NOT NULL DEFAULT 0, MemberLock BIT NOT NULL DEFAULT 0);

CREATE TABLE Groups (Groupid INTEGER PRIMARY KEY AUTOINCREMENT, GroupName TEXT NOT NULL, MemberNum INT NOT NULL DEFAULT 0,
  Article BIT NOT NULL DEFAULT 0, Bulletin BIT NOT NULL DEFAULT 0, Class BIT NOT NULL DEFAULT 0,
  Member BIT NOT NULL DEFAULT 0, Link BIT NOT NULL DEFAULT 0, Maintain BIT NOT NULL DEFAULT 0);

CREATE TABLE aBulletin (Bulletinid INTEGER PRIMARY KEY AUTOINCREMENT, BulletinTitle TEXT NOT NULL, BulletinBody TEXT NOT NULL, MemberName TEXT,
  AddDate DATETIME NOT NULL DEFAULT (datetime('now','localtime')), EndDate DATETIME NOT NULL);

CREATE TABLE aLink (Linkid INTEGER PRIMARY KEY AUTOINCREMENT, LinkName TEXT NOT NULL, LinkUrl TEXT NOT NULL, LinkRemark TEXT NOT NULL DEFAULT '',
  LinkLogo TEXT, MemberName TEXT, LinkPassed BIT NOT NULL DEFAULT 0, LinkIndex BIT NOT NULL DEFAULT 0);

CREATE TABLE aKey (Keyid INTEGER PRIMARY KEY AUTOINCREMENT, KeyName TEXT NOT NULL COLLATE NOCASE, KeyUrl TEXT NOT NULL DEFAULT '', KeyAlt TEXT);

CREATE TABLE aPoll (Voteid INTEGER PRIMARY KEY AUTOINCREMENT, VoteTitle TEXT NOT NULL, VoteItems TEXT NOT NULL, VoteNum TEXT NOT NULL,
  Multiple BIT NOT NULL DEFAULT 0, inIndex BIT NOT NULL DEFAULT 0, CanView BIT NOT NULL DEFAULT -1);

CREATE TABLE aTemplate (Templateid INTEGER PRIMARY KEY AUTOINCREMENT, TemplateName TEXT NOT NULL, TemplateSort TEXT, FileUrl TEXT NOT NULL,
  PicUrl TEXT, [Default] BIT NOT NULL DEFAULT 0);

CREATE TABLE Skin (Skinid INTEGER PRIMARY KEY AUTOINCREMENT, SkinName TEXT NOT NULL, StyleUrl TEXT NOT NULL, SkinRemark TEXT);

CREATE TABLE aTopic (Topicid INTEGER PRIMARY KEY AUTOINCREMENT, Topic TEXT NOT NULL, AddTime DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
  TopicStyle TEXT, TopicTemp TEXT, TopicPic TEXT, TopicSummary TEXT, HeadCode TEXT, FootCode TEXT);

CREATE TABLE Remark (Remarkid INTEGER PRIMARY KEY AUTOINCREMENT, Articleid INT NOT NULL, MemberName TEXT, RemarkBody TEXT NOT NULL, Face TEXT,
  MemberIP TEXT, AddTime DATETIME NOT NULL DEFAULT (datetime('now','localtime')));
CREATE INDEX Remark_Articleid ON Remark(Articleid);

CREATE TABLE GuestBook (Messageid INTEGER PRIMARY KEY AUTOINCREMENT, Title TEXT NOT NULL, Caller TEXT NOT NULL, Content TEXT NOT NULL,
  CallerEmail TEXT, CallerIP TEXT, AddTime DATETIME NOT NULL DEFAULT (datetime('now','localtime')));

CREATE TABLE Logs (Logid INTEGER PRIMARY KEY AUTOINCREMENT, MemberName TEXT, LogContent TEXT,
  LogTime DATETIME NOT NULL DEFAULT (datetime('now','localtime')));

-- seed: the administrators' group, the administrator (password admin888, as TextFormat.EncryptPassWord stores it),
-- one column, and the skin and templates that Config/AppConfig.config names
INSERT INTO Groups (Groupid, GroupName, MemberNum, Article, Bulletin, Class, Member, Link, Maintain) VALUES (1, '超级管理员', 1, -1, -1, -1, -1, -1, -1);
INSERT INTO Member (Memberid, MemberName, MemberPass, Groupid, Email, Question, Answer, Job, Edu)
  VALUES (1, 'admin', '7FEF6171469E80D32C0559F88B377245', 1, 'admin@news.example', '', '', '', '');
INSERT INTO aClass (Classid, ClassName, Parentid, Orderid, Depth) VALUES (1, '新闻', 0, 1, 0);
INSERT INTO Skin (SkinName, StyleUrl) VALUES ('默认皮肤', 'Skins/Obrelin/Style.css');
INSERT INTO aTemplate (TemplateName, TemplateSort, FileUrl, [Default]) VALUES ('默认首页', 'index', 'Template/Index.aspx', -1);
INSERT INTO aTemplate (TemplateName, TemplateSort, FileUrl, [Default]) VALUES ('默认栏目页', 'newslist', 'Template/NewsList.aspx', -1);
INSERT INTO aTemplate (TemplateName, TemplateSort, FileUrl, [Default]) VALUES ('默认新闻页', 'shownews', 'Template/ShowNews.aspx', -1);
INSERT INTO aTemplate (TemplateName, TemplateSort, FileUrl, [Default]) VALUES ('默认专题页', 'showtopic', 'Template/ShowTopic.aspx', -1);
