// 公告滚动由 GetBulletin 输出的 marquee 元素完成
