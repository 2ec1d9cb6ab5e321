// 栏目下拉菜单：linkset[栏目编号] 为子栏目链接
var linkset = new Array();
var jsdone = false;
var hidetimer = null;

function showmenu(e, which, optWidth, fixed) {
	if (!jsdone || !linkset[which]) return;
	var menu = document.getElementById('popmenu');
	clearhidemenu();
	menu.innerHTML = linkset[which].join('');
	var target = e.target || e.srcElement;
	var rect = target.getBoundingClientRect();
	menu.style.left = (rect.left + window.pageXOffset) + 'px';
	menu.style.top = (rect.bottom + window.pageYOffset) + 'px';
	menu.style.visibility = 'visible';
}

function hidemenu() {
	document.getElementById('popmenu').style.visibility = 'hidden';
}

function delayhidemenu() {
	hidetimer = setTimeout(hidemenu, 500);
}

function clearhidemenu() {
	if (hidetimer) clearTimeout(hidetimer);
	hidetimer = null;
}

function dynamichide(e) {
	delayhidemenu();
}

function highlightmenu(e, state) {
	var target = e.target || e.srcElement;
	if (target.className == 'menuitems') target.style.backgroundColor = state == 'on' ? '#eee' : '';
}
