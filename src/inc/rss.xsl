<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="utf-8" />
<xsl:template match="/rss/channel">
<html>
<head><title><xsl:value-of select="title" /></title></head>
<body>
<h3><a href="{link}"><xsl:value-of select="title" /></a></h3>
<ul>
<xsl:for-each select="item">
<li><a href="{link}"><xsl:value-of select="title" /></a> [<xsl:value-of select="category" />] <xsl:value-of select="pubDate" /><br /><xsl:value-of select="description" /></li>
</xsl:for-each>
</ul>
</body>
</html>
</xsl:template>
</xsl:stylesheet>
