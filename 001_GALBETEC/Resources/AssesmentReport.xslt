<?xml version="1.0" encoding="utf-8"?>
<!--
	Complete report, assessment analysis: per area and category every answered subcategory with
	its best practice, the findings and recommendations of its answers and the region's
	resources. A resource's link comes as escaped markup and is written out unescaped.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/AssesmentAnalysisTable">
		<xsl:for-each select="Section[Category/SubCategory]">
			<h3><xsl:value-of select="Title" /></h3>
			<p><xsl:value-of select="ReportText" /></p>
			<xsl:for-each select="Category[SubCategory]">
				<h4><xsl:value-of select="Title" /></h4>
				<xsl:apply-templates select="SubCategory" />
			</xsl:for-each>
		</xsl:for-each>
	</xsl:template>

	<xsl:template match="SubCategory">
		<table width="100%">
			<tr><th width="25%"><xsl:value-of select="SubCategoryTitle" /></th><td><b><xsl:value-of select="subcategoryText" /></b></td></tr>
			<xsl:if test="bestPracticesText">
				<tr><th><xsl:value-of select="BestPracticeTitle" /></th><td><xsl:value-of select="bestPracticesText" /></td></tr>
			</xsl:if>
			<xsl:if test="Answer">
				<tr><th><xsl:value-of select="Answer[1]/FindingsTitle" /></th><td><xsl:for-each select="Answer[findingText != '']"><xsl:value-of select="findingText" /><br /></xsl:for-each></td></tr>
			</xsl:if>
			<xsl:if test="Answer[recommendationsText != '']">
				<tr><th><xsl:value-of select="Answer[1]/RecommendationsTitle" /></th><td><xsl:for-each select="Answer[recommendationsText != '']"><xsl:value-of select="recommendationsText" /><br /></xsl:for-each></td></tr>
			</xsl:if>
			<xsl:if test="Resource">
				<tr><th><xsl:value-of select="ResourceHeader" /></th><td><xsl:apply-templates select="Resource" /></td></tr>
			</xsl:if>
		</table>
	</xsl:template>

	<xsl:template match="Resource">
		<b><xsl:value-of select="ResourceName" /></b>: <xsl:value-of select="ResourceText" /><xsl:text> </xsl:text><xsl:value-of select="ResourceURL" disable-output-escaping="yes" /><br />
	</xsl:template>
</xsl:stylesheet>
