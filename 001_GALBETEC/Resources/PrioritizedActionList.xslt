<?xml version="1.0" encoding="utf-8"?>
<!--
	Complete report, recommended action list: per priority level (red, yellow, green) the
	subcategories with their area and category, the recommendation and the region's resources.
	A resource's link comes as escaped markup and is written out unescaped.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/PrioritizedActionList">
		<xsl:for-each select="PriorityLevel[ActionItem]">
			<h3><xsl:value-of select="LevelTitle" /></h3>
			<table>
				<tr><th><xsl:value-of select="../AnalysisTopicTitle" /></th><th><xsl:value-of select="../RecommendationTitle" /></th></tr>
				<xsl:for-each select="ActionItem">
					<tr>
						<td><xsl:value-of select="Area" /> / <xsl:value-of select="Category" /> / <b><xsl:value-of select="Subcategory" /></b></td>
						<td>
							<xsl:value-of select="Recommendation" />
							<xsl:if test="Resource">
								<br /><i><xsl:value-of select="ResourceHeader" /></i>
								<xsl:apply-templates select="Resource" />
							</xsl:if>
						</td>
					</tr>
				</xsl:for-each>
			</table>
		</xsl:for-each>
	</xsl:template>

	<xsl:template match="Resource">
		<br /><b><xsl:value-of select="ResourceName" /></b>: <xsl:value-of select="ResourceText" /><xsl:text> </xsl:text><xsl:value-of select="ResourceURL" disable-output-escaping="yes" />
	</xsl:template>
</xsl:stylesheet>
