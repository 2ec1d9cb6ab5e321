// 媒体播放：新闻内容中的 Flash、Windows Media、Real 媒体
function Flash(url, width, height) {
	document.write('<embed src="' + url + '" width="' + width + '" height="' + height + '" type="application/x-shockwave-flash"></embed>');
}
function Wmv(url, width, height) {
	document.write('<embed src="' + url + '" width="' + width + '" height="' + height + '" type="video/x-ms-wmv"></embed>');
}
function Wma(url) {
	document.write('<embed src="' + url + '" type="audio/x-ms-wma"></embed>');
}
function Rm(url, width, height) {
	document.write('<embed src="' + url + '" width="' + width + '" height="' + height + '" type="audio/x-pn-realaudio-plugin"></embed>');
}
function Ra(url) {
	document.write('<embed src="' + url + '" type="audio/x-pn-realaudio-plugin"></embed>');
}
