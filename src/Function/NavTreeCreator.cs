/*
 * Builds the category navigation from flat class tables into the shared static NavigateTree
 * structures. The caller constructs it with page, extension, sitemap-file and image paths, sets
 * ClassTable and AdminClassTable, then calls CreateTreeTable. Each table is walked depth-first
 * from Parentid 0, so rows come out in display order. The public tree also gains nested
 * siteMapNode elements, and the simplified table holds one HTML block per top-level class. Depth
 * and TreeSymbol are shared by all three walks, and each prefix is derived from the one before it.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace DaldeZo.Function {
	public class NavTreeCreator {
		private DataRow TreeRow;
		/// <summary>
		/// Each recursive call raises Depth on entry and lowers it on exit. Children of Parentid 0
		/// are at depth 1, and Depth is back at 0 between walks.
		/// </summary>
		private int Depth;
		private string StrTree;
		private string ImgTree;
		private string ImagePath;
		private string Extension;
		private string NavigatePage;
		private string FilePath;
		/// <summary>
		/// Holds the last emitted prefix as text and as images. CreateTreeSymbol reads the previous
		/// text prefix to build the next one.
		/// </summary>
		private Common.NavTreeSymbol TreeSymbol;
		private StringBuilder ChildTreeList;
        /// <summary>
        /// Must be set before CreateTreeTable. Rows need Classid, Parentid, ClassName, LastNode and
        /// CanAdd, with Parentid 0 marking top-level classes.
        /// </summary>
        public DataTable ClassTable;
        /// <summary>
        /// Read with the same columns as ClassTable, and needed whenever ClassTable has rows.
        /// </summary>
        public DataTable AdminClassTable;

		/// <summary>
		/// NavTreeCreator构造函数
		/// </summary>
		/// <param name="NavPage" type="string">
		///   <para>
		///     相对于BasePath的导航页(通常为文章显示页)路径
		///   </para>
		/// </param>
		/// <param name="FileExtension" type="string">
		///   <para>导航页的扩展名</para>
		/// </param>
		/// <param name="MapFilePath" type="string">
		///   <para>导航页的文件路径(绝对路径)</para>
		/// </param>
		/// <param name="ImgPath" type="string">
		///   <para>树形菜单图片的路径</para>
		/// </param>
		public NavTreeCreator(string NavPage,string FileExtension,string MapFilePath,string ImgPath){
			// ImagePath always ends in a slash so file names can be appended: "Img/Tree" gives
			// "Img/Tree/", and null gives "/".
			ImagePath = (ImgPath == null && ImgPath == ""?null:ImgPath + "/");
			// A null extension selects NavigatePage + "=" + Classid. Otherwise the link is
			// NavigatePage + Classid + extension, so "list_" with "html" gives "list_5.html" for
			// class 5.
			Extension = (FileExtension == null?null:"." + FileExtension);
			NavigatePage = NavPage;
			FilePath = MapFilePath;
		}

		/// <summary>
		/// 递归构造可以无限分类的树形菜单
		/// </summary>
		/// <param name="Parentid" type="int">
		///   <para>
		///     父节点的Classid
		///   </para>
		/// </param>
		private void CreateInfinityTree(int Parentid){//递归构造可以无限分类的树形菜单
			Depth ++;
			// Every call scans the whole table for matching Parentid, so siblings keep table
			// order. LastNode from the data alone decides whether a node gets └.
			for(int i = 0; i < ClassTable.Rows.Count; i ++){
				if(Convert.ToInt32(ClassTable.Rows[i]["Parentid"]) == Parentid){
					CreateTreeSymbol(Depth,Convert.ToBoolean(ClassTable.Rows[i]["LastNode"]));
					// Classes whose CanAdd is false get a "(×)" suffix, for example "│└News(×)".
					StrTree = TreeSymbol.StrTreeSymbol + ClassTable.Rows[i]["ClassName"] + (Convert.ToBoolean(ClassTable.Rows[i]["CanAdd"]) == false?"(×)":null);
					ImgTree = TreeSymbol.ImgTreeSymbol + "<img alt='样例软件新闻系统树形菜单控件' src='" + ImagePath + "tree_folder.gif' />";
                    // The row is added before recursing into its children, so InfinityTree ends up
                    // in preorder.
                    TreeRow = NavigateTree.InfinityTree.NewRow();
					TreeRow["Classid"] = ClassTable.Rows[i]["Classid"];
					TreeRow["Parentid"] = ClassTable.Rows[i]["Parentid"];
					TreeRow["ClassName"] = ClassTable.Rows[i]["ClassName"];
					TreeRow["StrTree"] = StrTree;
					TreeRow["ImgTree"] = ImgTree;
                    TreeRow["OptionTree"] = "<option value=\"" + ClassTable.Rows[i]["Classid"] + "\">" + StrTree + "</option>" + Environment.NewLine;
                    TreeRow["CanAdd"] = ClassTable.Rows[i]["CanAdd"];
                    NavigateTree.InfinityTree.Rows.Add(TreeRow);
					// Finds the element whose Classid equals this row's Parentid and appends a
					// child element for this row. Top-level rows attach to the root, whose Classid
					// is "0". Deeper rows find a parent that was appended earlier in the walk.
					for(int j = 0; j < NavigateTree.Document.GetElementsByTagName("siteMapNode").Count; j ++){
						if(NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(j).Attributes["Classid"].Value == ClassTable.Rows[i]["Parentid"].ToString()){
							XmlNode NavNode = NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(j);
							NavNode.InnerXml = NavNode.InnerXml +
								"<siteMapNode Classid=\"" + ClassTable.Rows[i]["Classid"] +
								"\" url=\"" + (Extension == null?NavigatePage + "=" + ClassTable.Rows[i]["Classid"]:NavigatePage + ClassTable.Rows[i]["Classid"] + Extension) +
								"\" title=\"" + ClassTable.Rows[i]["ClassName"] + "\" description=\"" + ClassTable.Rows[i]["ClassName"] + "\" />";
						}
					}
					CreateInfinityTree(Convert.ToInt32(ClassTable.Rows[i]["Classid"]));
				}
			}
			Depth --;
		}

        /// <summary>
        /// 递归构造管理菜单
        /// </summary>
        /// <param name="Parentid" type="int">
        ///   <para>
        ///     父节点的Classid
        ///   </para>
        /// </param>
        private void CreateAdminTree(int Parentid)
        {//递归构造可以无限分类的树形菜单
            // Walks AdminClassTable the same way, using the same Depth and TreeSymbol. It fills
            // five columns and does not touch the sitemap XML.
            Depth++;
            for (int i = 0; i < AdminClassTable.Rows.Count; i++)
            {
                if (Convert.ToInt32(AdminClassTable.Rows[i]["Parentid"]) == Parentid)
                {
                    CreateTreeSymbol(Depth, Convert.ToBoolean(AdminClassTable.Rows[i]["LastNode"]));
                    StrTree = TreeSymbol.StrTreeSymbol + AdminClassTable.Rows[i]["ClassName"] + (Convert.ToBoolean(AdminClassTable.Rows[i]["CanAdd"]) == false ? "(×)" : null);
                    ImgTree = TreeSymbol.ImgTreeSymbol + "<img alt='样例软件新闻系统树形菜单控件' src='" + ImagePath + "tree_folder.gif' />";
                    TreeRow = NavigateTree.AdminTree.NewRow();
                    TreeRow["Classid"] = AdminClassTable.Rows[i]["Classid"];
                    TreeRow["Parentid"] = AdminClassTable.Rows[i]["Parentid"];
                    TreeRow["ClassName"] = AdminClassTable.Rows[i]["ClassName"];
                    TreeRow["StrTree"] = StrTree;
                    TreeRow["ImgTree"] = ImgTree;
                    NavigateTree.AdminTree.Rows.Add(TreeRow);
                    CreateAdminTree(Convert.ToInt32(AdminClassTable.Rows[i]["Classid"]));
                }
            }
            Depth--;
        }

		/// <summary>
		/// 创建简化树形菜单表
		/// </summary>
		private void CreateSimpleTreeTable(){
            for(int i = 0; i < ClassTable.Rows.Count; i ++){
				if(Convert.ToInt32(ClassTable.Rows[i]["Parentid"]) == 0){
					TreeRow = NavigateTree.SimplifyTree.NewRow();
					TreeRow["Classid"] = ClassTable.Rows[i]["Classid"];
					TreeRow["ClassName"] = ClassTable.Rows[i]["ClassName"];
					NavigateTree.SimplifyTree.Rows.Add(TreeRow);
				}
			}
			ChildTreeList = new StringBuilder();
			for(int i = 0;i < NavigateTree.SimplifyTree.Rows.Count;i ++){
                // Depth is 0 here, so a top-level class's children get depth-1 connectors, one
                // level shallower than in InfinityTree.
                CreateSimplifyTree(Convert.ToInt32(NavigateTree.SimplifyTree.Rows[i]["Classid"]));
				NavigateTree.SimplifyTree.Rows[i]["ChildList"] = ChildTreeList.ToString();
				ChildTreeList.Remove(0,ChildTreeList.Length);
			}
		}

		/// <summary>
		/// 递归构造简化树形菜单
		/// </summary>
		/// <param name="Parentid" type="int">
		///   <para>
		///     父节点的Classid
		///   </para>
		/// </param>
		private void CreateSimplifyTree(int Parentid){
			Depth ++;
			for(int i = 0;i < ClassTable.Rows.Count;i ++){
				if(Convert.ToInt32(ClassTable.Rows[i]["Parentid"]) == Parentid){
					CreateTreeSymbol(Depth,Convert.ToBoolean(ClassTable.Rows[i]["LastNode"]));
					// Each line holds image connectors, a folder icon and a link to the class page
					// that opens in a new window.
					StrTree = TreeSymbol.ImgTreeSymbol + "<img alt=\"TreeView\" src=\"" + ImagePath + "tree_folder.gif\" /><a href=\"" + (Extension == null?NavigatePage + "=" + ClassTable.Rows[i]["Classid"]:NavigatePage + ClassTable.Rows[i]["Classid"] + Extension) + "\" target=\"_blank\">" + ClassTable.Rows[i]["ClassName"] + "</a>";
					ChildTreeList.Append(StrTree + "<br />" + Environment.NewLine);
					CreateSimplifyTree(Convert.ToInt32(ClassTable.Rows[i]["Classid"]));
				}
			}
			Depth --;
		}

		/// <summary>
		/// 创建树形菜单字符
		/// </summary>
        private void CreateTreeSymbol(int TreeDepth, bool LastNode)
        {
            // At depth 1 no earlier prefix is needed: ├ marks a node with later siblings and └
            // marks the last one.
            if (TreeDepth == 1)
            {
                if (LastNode == false)
                {
                    TreeSymbol.StrTreeSymbol = "├";
                    TreeSymbol.ImgTreeSymbol = "<img alt='' src='" + ImagePath + "tree_minusmiddle.gif' />";
                }
                else
                {
                    TreeSymbol.StrTreeSymbol = "└";
                    TreeSymbol.ImgTreeSymbol = "<img alt='' src='" + ImagePath + "tree_minusbottom.gif' />";
                }
            }
            else
            {
                char[] strTreeSymbol = new char[TreeDepth];
                string[] imgTreeSymbol = new string[TreeDepth];
                // Only a last node at depth 1 has exactly "└" as its prefix, so its children start
                // with a blank column.
                if (TreeSymbol.StrTreeSymbol == "└")//最后节点下的子节点不应该再有树形符号了
                {
                    strTreeSymbol[0] = '　';
                    imgTreeSymbol[0] = "<img alt='' src='" + ImagePath + "tree_empty.gif' />";
                }
                else
                {
                    // The previous prefix belongs either to the parent or to a descendant of an
                    // earlier sibling, and both share the ancestor columns. A column is blanked
                    // where that prefix had a blank or └, because that ancestor has no later
                    // siblings.
                    for (int i = 0; i < strTreeSymbol.Length - 1; i++)
                    {
                        if (TreeSymbol.StrTreeSymbol.Substring(i, 1) == "　" || TreeSymbol.StrTreeSymbol.Substring(i, 1) == "└")
                        {
                            strTreeSymbol[i] = '　';
                            imgTreeSymbol[i] = "<img alt='' src='" + ImagePath + "tree_empty.gif' />";
                        }
                    }
                    if (strTreeSymbol[0] != '　')
                    {
                        strTreeSymbol[0] = '│';
                        imgTreeSymbol[0] = "<img alt='' src='" + ImagePath + "tree_line.gif' />";
                    }
                }
                TreeSymbol.StrTreeSymbol = Convert.ToString(strTreeSymbol[0]);
                TreeSymbol.ImgTreeSymbol = imgTreeSymbol[0];
                for (int i = 1; i < strTreeSymbol.Length - 1; i++)
                {
                    if (strTreeSymbol[i] != '　')
                    {
                        strTreeSymbol[i] = '│';
                        imgTreeSymbol[i] = "<img alt='' src='" + ImagePath + "tree_line.gif' />";
                    }
                    TreeSymbol.StrTreeSymbol = TreeSymbol.StrTreeSymbol + strTreeSymbol[i];
                    TreeSymbol.ImgTreeSymbol = TreeSymbol.ImgTreeSymbol + imgTreeSymbol[i];
                }
                if (LastNode == false)
                {
                    strTreeSymbol[strTreeSymbol.Length - 1] = '├';
                    imgTreeSymbol[imgTreeSymbol.Length - 1] = "<img alt='' src='" + ImagePath + "tree_minusmiddle.gif' />";
                    TreeSymbol.StrTreeSymbol = TreeSymbol.StrTreeSymbol + strTreeSymbol[strTreeSymbol.Length - 1];
                    TreeSymbol.ImgTreeSymbol = TreeSymbol.ImgTreeSymbol + imgTreeSymbol[imgTreeSymbol.Length - 1];
                }
                else
                {
                    strTreeSymbol[strTreeSymbol.Length - 1] = '└';
                    imgTreeSymbol[imgTreeSymbol.Length - 1] = "<img alt='' src='" + ImagePath + "tree_minusbottom.gif' />";
                    TreeSymbol.StrTreeSymbol = TreeSymbol.StrTreeSymbol + strTreeSymbol[strTreeSymbol.Length - 1];
                    TreeSymbol.ImgTreeSymbol = TreeSymbol.ImgTreeSymbol + imgTreeSymbol[imgTreeSymbol.Length - 1];
                }
            }
        }

        /// <summary>
        /// 创建导航数据表
        /// </summary>
        public void CreateTreeTable()
        {
            // A reused table is cleared of rows and columns before the columns are added. Adding
            // an existing column name again would throw DuplicateNameException.
            NavigateTree.InitInfinityTree();
            NavigateTree.InfinityTree.Columns.Add("Classid", typeof(int));
            NavigateTree.InfinityTree.Columns.Add("Parentid", typeof(int));
            NavigateTree.InfinityTree.Columns.Add("ClassName", typeof(string));
            NavigateTree.InfinityTree.Columns.Add("StrTree", typeof(string));
            NavigateTree.InfinityTree.Columns.Add("ImgTree", typeof(string));
            NavigateTree.InfinityTree.Columns.Add("OptionTree", typeof(string));
            NavigateTree.InfinityTree.Columns.Add("CanAdd", typeof(string));
            NavigateTree.InitAdminTree();
            NavigateTree.AdminTree.Columns.Add("Classid", typeof(int));
            NavigateTree.AdminTree.Columns.Add("Parentid", typeof(int));
            NavigateTree.AdminTree.Columns.Add("ClassName", typeof(string));
            NavigateTree.AdminTree.Columns.Add("StrTree", typeof(string));
            NavigateTree.AdminTree.Columns.Add("ImgTree", typeof(string));
            NavigateTree.InitSimplifyTree();
            NavigateTree.SimplifyTree.Columns.Add("Classid", typeof(int));
            NavigateTree.SimplifyTree.Columns.Add("ClassName", typeof(string));
            NavigateTree.SimplifyTree.Columns.Add("ChildList", typeof(string));
            // Load replaces any earlier document content. A missing or malformed file throws here,
            // outside the try block.
            NavigateTree.InitDocument();
            NavigateTree.Document.Load(FilePath);
            // A null ClassTable releases the shared structures and throws. An empty one leaves the
            // tables empty, with their columns, and the sitemap as loaded.
            if (ClassTable == null)
            {
                NavigateTree.Dispose();
                throw new Exception("未将对象引用设置到对象的实例");
            }
            else if (ClassTable.Rows.Count > 0)
            {
                try
                {
                    // The first siteMapNode in document order becomes the root: its children are
                    // removed and its Classid is set to "0". A root without a Classid attribute
                    // makes this fail.
                    NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(0).InnerXml = "";
                    NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(0).Attributes["Classid"].Value = "0";
                    // The three walks run in sequence on the shared state. Any exception here,
                    // including one from a null AdminClassTable, is replaced by the sitemap-format
                    // exception.
                    CreateInfinityTree(0);
                    CreateAdminTree(0);
                    CreateSimpleTreeTable();
                    // The rebuilt tree is saved to the sitemap file and read back, so the file and
                    // Document hold the same content.
                    NavigateTree.Document.Save(FilePath);
                    NavigateTree.Document.Load(FilePath);
                }
                catch
                {
                    Dispose();
                    NavigateTree.Dispose();
                    throw new Exception("位于Config目录内的Web.sitemap文件格式不正确。");
                }
            }
        }
        /// <summary>
		/// 释放资源
		/// </summary>
        public void Dispose()
        {
			if(ClassTable != null){
				ClassTable.Dispose();
				ClassTable = null;
			}
		}
	}

	/// <summary>
	/// 导航树相关组件的静态类
	/// </summary>
	public static class NavigateTree{
        /// <value>
        ///   <para>
        ///     导航树XML
        ///   </para>
        /// </value>
        /// <type cref="System.Xml.XmlDocument">
        ///   <para>
        ///     导航树XML
        ///   </para>
        /// </type>
		static public XmlDocument Document;
		/// <value>
		///   <para>
		///     导航树链表(显示文章系统的导航栏)
		///   </para>
		/// </value>
        /// <type cref="System.Data.DataTable">
		///   <para>
		///     表示导航树链表(显示文章系统的导航栏)
		///   </para>
		/// </type>
		static public DataTable InfinityTree;
		/// <value>
		///   <para>
		///     典型导航菜单链表(管理Admin模块专用)
		///   </para>
		/// </value>
        /// <type cref="System.Data.DataTable">
		///   <para>
		///     表示典型导航菜单链表(管理Admin模块专用)
		///   </para>
		/// </type>
		static public DataTable AdminTree;
		/// <value>
		///   <para>
		///     栏目树展开菜单
		///   </para>
		/// </value>
        /// <type cref="System.Data.DataTable">
		///   <para>
		///     表示栏目树展开菜单
		///   </para>
		/// </type>
		static public DataTable SimplifyTree;

		/// <summary>
        /// 释放导航静态类
		/// </summary>
		static public void Dispose(){
			// These static fields are shared by every request in the application domain. After
			// Dispose they are null until the Init methods run again.
			if(InfinityTree != null){
				InfinityTree.Dispose();
				InfinityTree = null;
			}
			if(AdminTree != null){
				AdminTree.Dispose();
				AdminTree = null;
			}
			if(SimplifyTree != null){
				SimplifyTree.Dispose();
				SimplifyTree = null;
			}
			if(Document != null){
				Document = null;
			}
		}

		/// <summary>
        /// 初始化XML文档
		/// </summary>
        static public void InitDocument()
        {
            if (Document == null)
            {
                Document = new XmlDocument();
            }
		}

		/// <summary>
        /// 初始化InfinityTree对象
		/// </summary>
        static public void InitInfinityTree()
        {
            // A reused table loses both its rows and its columns, ready for CreateTreeTable to
            // define the columns again.
            if (InfinityTree == null)
            {
                InfinityTree = new DataTable();
            }
			else{
                InfinityTree.Clear();
                InfinityTree.Columns.Clear();
			}
		}

		/// <summary>
        /// 初始化AdminTree对象
		/// </summary>
        static public void InitAdminTree()
        {
            if (AdminTree == null)
            {
                AdminTree = new DataTable();
            }
            else{
                AdminTree.Clear();
                AdminTree.Columns.Clear();
			}
		}

		/// <summary>
        /// 初始化SimplifyTree对象
		/// </summary>
        static public void InitSimplifyTree()
        {
            if (SimplifyTree == null)
            {
                SimplifyTree = new DataTable();
            }
            else{
                SimplifyTree.Clear();
                SimplifyTree.Columns.Clear();
			}
		}
	}
}
