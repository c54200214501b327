<%@ Page Language="C#" %>
<html>
<head><title>后台管理</title></head>
<body>
<h3>后台管理</h3>
<ul>
<li><a href="Category.aspx">商品类别</a></li>
<li><a href="CategoryAdd.aspx">添加类别</a></li>
<li><a href="Member.aspx">会员管理</a></li>
<li><a href="CacheViewer.aspx">缓存管理</a></li>
</ul>
</body>
</html>
