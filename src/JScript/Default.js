// 首页脚本：预载图片，按比例缩小新闻图片
function PreloadImg(images) {
	for (var i = 0; i < images.length; i++) {
		var img = new Image();
		img.src = images[i];
	}
}

function DrawImage(img) {
	var max = 120;
	if (img.width > max) {
		img.height = img.height * max / img.width;
		img.width = max;
	}
}
