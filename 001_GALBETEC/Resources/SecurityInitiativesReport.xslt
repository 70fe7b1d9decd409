<?xml version="1.0" encoding="utf-8"?>
<!--
	Complete report, security initiatives: the first five red, yellow and green subcategories
	side by side as high, medium and low priority.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="html" encoding="utf-8" indent="yes" />

	<xsl:template match="/SecurityInitiatives">
		<table>
			<tr>
				<th><img src="images/RedLight.gif" alt="Red" /><xsl:text> </xsl:text><xsl:value-of select="HighPriorityTitle" /></th>
				<th><img src="images/YellowLight.gif" alt="Yellow" /><xsl:text> </xsl:text><xsl:value-of select="MediumPriorityTitle" /></th>
				<th><img src="images/GreenLight.gif" alt="Green" /><xsl:text> </xsl:text><xsl:value-of select="LowPriorityTitle" /></th>
			</tr>
			<xsl:for-each select="Row[*]">
				<tr>
					<td><xsl:value-of select="HighPriority" /></td>
					<td><xsl:value-of select="MediumPriority" /></td>
					<td><xsl:value-of select="LowPriority" /></td>
				</tr>
			</xsl:for-each>
		</table>
	</xsl:template>
</xsl:stylesheet>
